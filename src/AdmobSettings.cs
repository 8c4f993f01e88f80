/*
 * Keeps AdMob configuration in a ScriptableObject singleton: which ads to show, ad sources keyed
 * by platform and version, and banner layout. Instance loads the asset from Resources on first use
 * and caches it, so later reads share one object. AdsMode and AdSourceCurrent derive effective
 * values from these fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using RotaryHeart.Lib.SerializableDictionary;
using static JalleLix.GoogleFirebase.Admob;
using static JalleLix.GoogleFirebase.Admob.Banner;
using GoogleMobileAds.Api;

public class AdmobSettings : ScriptableObject
{
	static AdmobSettings instance = null;

	//Settings
	public enum AdsSettingsMode {DEFAULT, MANUAL}
	public enum DefaultTestAds {TEST_RELEASE_ADS, TEST_ADMOB_ADS}

	public AdsSettingsMode adsSettingsMode;
	public DefaultTestAds defaultTestAds;
	public AdsMode manualAds;

	public AdsMode AdsMode
	{
		get
		{
			// In DEFAULT mode, non-debug builds always get release ads; only debug builds honor
			// defaultTestAds. MANUAL returns manualAds whatever the build type.
			if(adsSettingsMode == AdsSettingsMode.DEFAULT)
			{
				if (!Debug.isDebugBuild)
				{
					return AdsMode.RELEASE_ADS;
				}
				
				if (defaultTestAds == DefaultTestAds.TEST_RELEASE_ADS)
				{
					return AdsMode.TEST_RELEASE_ADS;
				}
				
				return AdsMode.TEST_ADMOB_ADS;
			}
			else
			{
				return manualAds;
			}
		}
	}

	[SerializeField] AdSourcePlatform adSources;
	public static AdSource AdSourceCurrent
	{
		// Throws if the current platform or version has no entry.
		get { return Instance.adSources[CORE.Platform][CORE.Version]; }
	}

	//Banner Settings
	public BannerTypes bannerType;
	public List<BannerTypes> bannerTypePriorities;
	public AdPosition bannerPosition;
	public int BannerWidth;
	public int BannerHeight;

	public static AdmobSettings Instance
	{
		get
		{
			if (instance == null)
			{
				// If no asset named AdmobSettings is found, a new instance with default field
				// values is created in memory and cached instead.
				instance = Resources.Load(AssetName) as AdmobSettings;
				if (instance == null)
					instance = CreateInstance<AdmobSettings>();
			}

			return instance;
		}
	}

	const string PathName = "Packages/DS/FirebaseBundles/Admob/Resources/",
				 AssetName = "AdmobSettings",
				 AssetExtension = ".asset";
				
				public bool canEditID = false;
	

	/// <summary>
	/// Joins Assets, PathName and AssetName plus AssetExtension into one asset path.
	/// </summary>
	static string FullPath
	{
		get { return Path.Combine(Path.Combine("Assets", PathName), AssetName + AssetExtension); }
	}

	static bool IsFolderExists(string folderPath)
	{
		if (folderPath.Equals(string.Empty))
		{
			return false;
		}

		return Directory.Exists(GetFullPath(folderPath));
	}

	static void CreateFolder(string folderPath)
	{
	}

	static string GetFullPath(string srcName)
	{
		if (srcName.Equals(string.Empty))
		{
			return Application.dataPath;
		}

		// Strips one leading slash so the join below gives a single separator, e.g. "/Ads" becomes
		// dataPath + "/Ads"; empty input returns dataPath itself.
		if (srcName[0].Equals('/'))
		{
			srcName = srcName.Remove(0, 1);
		}

		return Application.dataPath + "/" + srcName;
	}

	/// <summary>
	/// Inner dictionary of the platform-then-version lookup that AdSourceCurrent uses.
	/// </summary>
	[Serializable] public class AdSourceVersion : SerializableDictionaryBase<CORE.Versions, AdSource>
	{

	}

	[Serializable] public class AdSourcePlatform : SerializableDictionaryBase<CORE.Platforms, AdSourceVersion>
	{

	}
}
