/*
 * Holds two inspector-filled int-to-string dictionaries behind static getters that read through
 * the single live instance, so those getters need that instance to have run Awake. Elsewhere, the
 * keys of CARS serve as car ids.
 */
using RotaryHeart.Lib.SerializableDictionary;
using System;
using UnityEngine;

public class CONTENT : MonoBehaviour {

    #region MAIN

    static CONTENT _main = null;

    public static CONTENT main {
        get {
            return _main;
        }
    }

    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }

    #endregion

    #region CONTENT

    public static ItemsDictionary ARENAS {
        get {
            return main.arenas;
        }
    }
    [SerializeField]
    ItemsDictionary arenas;

    [Serializable]
    public class ItemsDictionary : SerializableDictionaryBase<int, string> { }

    public static ItemsDictionary CARS {
        get {
            return main.cars;
        }
    }
    [SerializeField]
    ItemsDictionary cars;

    #endregion

}
