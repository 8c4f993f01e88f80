/*
 * Keeps the rim catalogue as a serialized key-to-item dictionary and turns it into a list on
 * request. Each item gets its key stamped as its ID, and carries left and right meshes plus a
 * price.
 */
using RotaryHeart.Lib.SerializableDictionary;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RimsItem
{
    [JalleLix.Tools.Enum(typeof(Files))]
    [SerializeField] string _path;
    int _id;
    [SerializeField] Mesh _meshL;
    [SerializeField] Mesh _meshR;
    [SerializeField] Points _price;

    public class Files : JalleLix.Tools.Enum.Enumeration
    {
        /// <summary>
        /// Read once per type from the rims asset folder; these file names are the choices offered
        /// for _path.
        /// </summary>
        public static string[] items = JalleLix.Tools.Common.GetFileNames("Assets/CONTENT/ASSET BUNDLES/CAR CUSTOMIZATION/RIMS", false).ToArray();
    }

    int ID
    { get { return _id; } }

    public Mesh MeshL
    { get { return _meshL; } }

    public Mesh MeshR
    { get { return _meshR; } }

    public Points Price
    { get { return _price; } }

    public void SetID(int id)
    {
        _id = id;
    }
}

public class ContentRims : MonoBehaviour
{
    [System.Serializable]
    public class DictionaryRims : SerializableDictionaryBase<int, RimsItem>
    {
    }

    public DictionaryRims content;

    /// <summary>
    /// Builds a new list on every call, in the dictionary's enumeration order. Customization
    /// indexes that list by position, not by key.
    /// </summary>
    public List<RimsItem> GetRims()
    {
        List<RimsItem> rims = new List<RimsItem>();

        foreach(KeyValuePair<int,RimsItem> item in content)
        {
            item.Value.SetID(item.Key);
            rims.Add(item.Value);
        }

        return rims;
    }
}
