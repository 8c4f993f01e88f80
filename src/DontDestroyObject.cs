/*
 * Keeps this object's whole GameObject alive across scene loads once it starts.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
