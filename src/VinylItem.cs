/*
 * Describes one vinyl: its asset path, whether its colour may be changed, and its price. It loads
 * its texture from the vinyls asset bundle on the first request and caches it for later calls.
 * Unload releases the texture only when one has been loaded.
 */
using UnityEngine;
using static JalleLix.Tools.Enum;

[System.Serializable]
public class VinylItem
{
    [JalleLix.Tools.Enum(typeof(Files))]
    [SerializeField] string _path;

    [SerializeField] Activation _changeColor;

    [SerializeField] Points _price;

    Texture2D texture;

    public class Files : JalleLix.Tools.Enum.Enumeration
    {
        /// <summary>
        /// Read once per type from the vinyls folder; these file names are the choices offered for
        /// _path.
        /// </summary>
        public static string[] items = JalleLix.Tools.Common.GetFileNames("Assets/CONTENT/ASSET BUNDLES/CAR CUSTOMIZATION/VINYLS", false).ToArray();
    }

    public bool ChangeColor
    { get { return _changeColor == Activation.ON; } }

    public Points Price
    { get { return _price; } }

    public Texture2D GetTexture()
    {
        if (texture == null)
        {
            texture = ASSETBUNDLES.LoadAsset<Texture2D>(ASSETBUNDLES.KeyVinyls, _path);
            Debug.Log("Loaded " + _path);
        }

        return texture;
    }

    public void Unload()
    {
        if(texture != null)
        {
            Resources.UnloadAsset(texture);

            Debug.Log("Unloaded" + _path);
        }
    }
}
