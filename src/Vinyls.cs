/*
 * Holds vinyl items keyed by int and serialized as a dictionary, and looks them up by key or by
 * position in that dictionary's order. In preload mode every texture is loaded up front, and
 * UnloadVinyls later frees the ones no car manager uses. Otherwise only the most recently
 * requested vinyl stays loaded, and the previous one is unloaded on each switch.
 */
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Vinyls
{
    // Serializable versions
    [System.Serializable]
    public class DictionaryVinyls : SerializableDictionaryBase<int, VinylItem> { }

    [SerializeField] private DictionaryVinyls content;

    /// <summary>
    /// Last key passed to VinylByKey; it starts at 0 and marks which vinyl to unload at the next
    /// switch.
    /// </summary>
    private int Key;

    public int Count { get { return this.content.Count; } }

    public int KeyById(int id)
    {
        // Maps a position to a key by enumeration order; IdByKey does the reverse and returns -1
        // for an absent key.
        return this.content.ToArray()[id].Key;
    }

    public int IdByKey(int key)
    {
        return this.content.Keys.ToList().IndexOf(key);
    }

    public VinylItem VinylByKey(int key)
    {
        if (CORE.PreLoadVinyls)
        {
            Key = key;
            return this.content[key];
        }

        // Example: with Key 3, a request for 5 unloads vinyl 3 before switching, while a request
        // for 3 again unloads nothing.
        if (Key != key && content.ContainsKey(Key))
        {
            content[Key].Unload();
        }

        Key = key;

        // Key is already updated, so a missing key logs a warning and returns an empty item, and
        // the next call skips unloading it.
        if (!content.ContainsKey(Key))
        {
            Debug.LogWarning("Vinyl key - " + Key + " does not exist. Check vinyl keys, or saved keys.");
            return new VinylItem();
        }
        return this.content[Key];
    }

    public VinylItem VinylById(int id)
    {
        return this.VinylByKey(this.KeyById(id));
    }

    public void LoadVinyls()
    {
        if (CORE.PreLoadVinyls)
        {
            LOADING.Show(()=> 
            {
                foreach (var k in content)
                {
                    k.Value.GetTexture();
                }
                LOADING.Hide(true);
            }, 0f);
        }
    }

    public void UnloadVinyls()
    {
        if (CORE.PreLoadVinyls)
        {
            LOADING.Show(() =>
            {
                // Get keys to check
                System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>();
                // Collects the keys in use by the menu's car managers so their vinyls stay loaded.
                foreach (var m in UI_MENU.CarManagers)
                {
                    keys.Add(m.Customization.Vinyls.Key);
                }

                // Unload vinyls
                foreach (var k in content)
                {
                    if (!keys.Contains(k.Key))
                    {
                        k.Value.Unload();
                    }
                }

                LOADING.Hide(true);
            }, 0f);
        }
    }
}
