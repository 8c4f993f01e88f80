/*
 * Exposes a Vinyls collection as an inspector-editable component field.
 */
using UnityEngine;

public class ContentVinyls : MonoBehaviour
{
    public Vinyls Content;
}
