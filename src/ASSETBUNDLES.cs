using System.Collections.Generic;
using System.IO;
using System.Linq;
using static JalleLix.Tools.Enum;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads asset bundles from StreamingAssets and keeps them by key in Bundles for later asset
/// lookups.
/// </summary>
public class ASSETBUNDLES : MonoBehaviour
{
    #region Singleton

    private static ASSETBUNDLES _main = null;

    public static ASSETBUNDLES main
    {
        get
        {
            return _main;
        }
    }

    private void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #endregion

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
    }

    #region Enumerations

    /// <summary>
    /// Chooses whether bundles are loaded before the menu opens or skipped.
    /// </summary>
    public enum LOADTYPE
    {
        STREAMING_ASSETS, //webgl and asset bundles are based on streaming assets from website
        RESOURCES,  //webgl and asset bundles are based on resources
    }

    public class Files : Enumeration
    {
    }

    #endregion

    [SerializeField]
    private LOADTYPE loadType = LOADTYPE.STREAMING_ASSETS;

    //bundle for menu
    [SerializeField]
    [JalleLix.Tools.Enum(typeof(Files))]
    private string bundleVinyls;
    [SerializeField]
    [JalleLix.Tools.Enum(typeof(Files))]
    private string bundleExtentions;

    //bundles for game
    [SerializeField]
    [JalleLix.Tools.Enum(typeof(Files))]
    private string bundleCars;
    [SerializeField]
    [JalleLix.Tools.Enum(typeof(Files))]
    private string bundleArenas;
    [SerializeField]
    [JalleLix.Tools.Enum(typeof(Files))]
    private string bundleScenes;

    /// <summary>
    /// Reads through main, so it is valid only after Awake has set the instance.
    /// </summary>
    public static LOADTYPE LoadType
    {
        get
        {
            return main.loadType;
        }
    }

    void Start()
    {
        PreInitialize();
    }

    void PreInitialize()
    {
        // The menu scene loads only after the bundle queue finishes, or at once when bundles are
        // not used.
        LOADING.Show(() =>
        {
            if (LoadType == LOADTYPE.STREAMING_ASSETS)
                LoadBundles(Initialize, LOADING.LoadingValue);
            else
                Initialize();
        });
    }

    public static void Initialize()
    {
        // Called as the finish callback of the bundle queue, so every queued bundle is in Bundles
        // by then.
        SceneManager.LoadSceneAsync(
            "Menu");
    }

    #region BundleKeys

    public static string KeyVinyls
    {
        get
        {
            return main.bundleVinyls;
        }
    }

    public static string KeyExtentions
    {
        get
        {
            return main.bundleExtentions;
        }
    }

    public static string KeyCars
    {
        get
        {
            return main.bundleCars;
        }
    }

    public static string KeyArenas
    {
        get
        {
            return main.bundleArenas;
        }
    }

    public static string KeyScenes
    {
        get
        {
            return main.bundleScenes;
        }
    }

    #endregion

    #region LoadBundles

    public static void LoadBundles(UnityAction FinishCall, UnityAction<float> progress = null)
    {
        // Loaded in this fixed order, one after another; KeyScenes is not part of this queue.
        List<string> bundleList = new List<string> { KeyVinyls, KeyExtentions, KeyCars, KeyArenas };
        main.LoadBundleQueue(bundleList, 0, FinishCall, progress);
    }

    void LoadBundleQueue(List<string> bundleList, int loadBundleID, UnityAction FinishCall, UnityAction<float> progress = null)
    {
        // Each bundle starts only when the previous one has finished, so loading is strictly
        // sequential.
        UnityAction OnFinishedOneBundle = () =>
        {
            loadBundleID++;

            //loading queue
            if (loadBundleID < bundleList.Count)
            {
                LoadBundleQueue(bundleList, loadBundleID, FinishCall, progress);
            }
            else
            {
                //finish loading
                FinishCall();
            }
        };

        // The queue is never empty here, because the list is always built with four keys.
        LoadBundleAsync(bundleList[loadBundleID], bundleProgress =>
        {
            main.LoadingProgress(bundleProgress);
            if (progress != null)
                progress((bundleProgress + loadBundleID) / bundleList.Count);
        },
        OnFinishedOneBundle);
    }

    void LoadingProgress(float p)
    {
        Debug.Log((int)(p * 100));
    }

    #endregion

    //All Bundles
    private Dictionary<string, AssetBundle> _bundles;
    /// <summary>
    /// Contains all asset bundle loaded to access.
    /// </summary>
    public static Dictionary<string, AssetBundle> Bundles
    {
        get
        {
            // Created on first access, so callers never see a null dictionary.
            if (main._bundles == null)
            {
                main._bundles = new Dictionary<string, AssetBundle>();
            }
            return main._bundles;
        }
    }

    /// <summary>
    /// Unloads a bundle from memory.
    /// </summary>
    /// <param name="bundleKey">Name of the bundle with extension.</param>
    /// <param name="unloadAssets">Should unload loaded assets or keep them?</param>
    public static void UnloadBundle(string bundleKey, bool unloadAssets)
    {
        // An unknown key does nothing. A key holding a null bundle is still removed from the
        // dictionary.
        if (Bundles.ContainsKey(bundleKey))
        {
            if (Bundles[bundleKey] != null)
            {
                // With false, assets already loaded from the bundle stay in memory.
                Bundles[bundleKey].Unload(unloadAssets);
            }
            Bundles.Remove(bundleKey);
        }
    }

    /// <summary>
    /// Loads an asset bundle.
    /// </summary>
    /// <param name="bundleKey">Name of the bundle with extension.</param>
    public static AssetBundle LoadBundle(string bundleKey)
    {
        //Check if bundle exists or was loaded before
        if (Bundles.ContainsKey(bundleKey))
        {
            // A bundle that is already loaded is not returned again; the caller gets null.
            Debug.LogWarning("AssetBundle " + bundleKey + (Bundles.ContainsKey(bundleKey) ? " has been already loaded." : " doesn't exist."));

            return null;
        }
        //Load the bundle
        AssetBundle bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + bundleKey);
        //Add the bundle to the list.
        Bundles.Add(bundleKey, bundle);

        return bundle;
    }

    /// <summary>
    /// Loads an asset bundle asynchronously.
    /// </summary>
    /// <param name="bundleKey">Name of the bundle with extension.</param>
    /// <param name="OnLoading">Name of the method that will be called while loading.</param>
    public static void LoadBundleAsync(string bundleKey, UnityAction<float> OnLoading, UnityAction OnFinished)
    {
        //Check if bundle exists or was loaded before
        if (Bundles.ContainsKey(bundleKey))
        {
            // OnFinished still runs, so the sequential queue moves on past a bundle that is
            // already loaded.
            Debug.LogWarning("AssetBundle " + bundleKey + (Bundles.ContainsKey(bundleKey) ? " has been already loaded." : " doesn't exist."));
            //plus callback
            OnFinished();
            return;
        }

        //Load the bundle
        AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/" + bundleKey);
        //Load asynchronously
        main.StartCoroutine(
        main.LoadBundleCoroutine(request, bundleKey, OnLoading, OnFinished)
        );
    }

    System.Collections.IEnumerator LoadBundleCoroutine(AssetBundleCreateRequest r, string bundleKey, UnityAction<float> OnLoading, UnityAction OnFinished)
    {
        //Loading progress
        while (r.progress < 1.0)
        {
            OnLoading(r.progress);

            yield return null;
        }

        // The key enters Bundles only after the request completes, not when the load starts.
        yield return r;

        //Add to pool
        Bundles.Add(bundleKey, r.assetBundle);
        OnFinished();
    }

    /// <summary>
    /// Returns Contentfull full path of asset from the bundle.
    /// </summary>
    /// <returns>The content in full path.</returns>
    /// <param name="bundleKey">Name of the bundle with extension.</param>
    /// <param name="subPath">Name of the content without extension.</param>
    public static string GetFullPath(string bundleKey, string subPath)
    {
        //Keep full path
        string fullPath = string.Empty;
        //Get all assets in a bundle
        foreach (string content in Bundles[bundleKey].GetAllAssetNames())
        {
            //Check if the path contains slash or equals assine name
            if (subPath.Contains("/") ? content.Contains(subPath.ToLower()) : Path.GetFileNameWithoutExtension(content) == subPath.ToLower() || Path.GetFileName(content) == subPath.ToLower())
            {
                //Store path
                fullPath = content;
            }
        }

        return fullPath;
    }

    /// <summary>
    /// Loads any GameObject with all MonoBehaviours in it.
    /// </summary>
    /// <returns>The asset.</returns>
    /// <param name="bundleKey">Name of the bundle with extension.</param>
    /// <param name="subPath">Name of the content without extension. Use '/' to access the asset from a sub-folder in the bundle.</param>
    public static T LoadAsset<T>(string bundleKey, string subPath) where T : Object
    {
        //Check if bundle has been loaded before
        if (!Bundles.ContainsKey(bundleKey))
        {
            Debug.LogWarning("AssetBundle " + bundleKey + " doesn't loaded.");
            return null;
        }

        //Load the asset
        return Bundles[bundleKey].LoadAsset<T>(GetFullPath(bundleKey, subPath));
    }
}
