/*
 * Holds inspector-assigned lists of arena and car objects behind a static instance; a second copy
 * destroys only its ARENAS component, not its game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ARENAS : MonoBehaviour
{
    private static ARENAS _main = null;

    public List<GameObject> arenas;

    public List<GameObject> cars;

    /// <summary>
    /// singleton
    /// </summary>
    public static ARENAS main
    {
        get
        {
            return _main;
        }
    }

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(this);
        }
    }
}
