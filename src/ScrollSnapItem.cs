/*
 * Holds the Image of one item in a scroll list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapItem : MonoBehaviour
{
    public Image img;
}
