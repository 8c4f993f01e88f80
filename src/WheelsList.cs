/*
 * Holds a list of GameObjects filled in the Inspector and has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;
public class WheelsList : MonoBehaviour
{
    public List<GameObject> content;
}
