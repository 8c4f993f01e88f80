/*
 * Runs a cross-promotion for another app. A per-platform setting decides whether the promo is
 * always on, always off, or switched on when a remote page returns an expected text. Once the
 * promo is on, Initialize wires the start panel, the banner and the reward message a single time,
 * and CheckEvent uses the games-played counter to pick which one to show. Every click ends in
 * LaunchOrInstall, which records the step in PlayerPrefs flags that PromoMessage reads to unlock
 * the reward. The static main instance is set in Awake, and the acting static methods return early
 * while it is null.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PromoManager : MonoBehaviour
{
	/// <summary>
	/// REMOTE_ENABLE saves a match per bundle ID, so it stays on in later runs.
	/// REMOTE_ENABLE_DISABLE keeps the match only in a static field, so each run starts off and
	/// checks again.
	/// </summary>
	public enum ENABLE_PROMO_TYPE
	{
		ENABLE,
		REMOTE_ENABLE,
		REMOTE_ENABLE_DISABLE,
		DISABLE
	}

	public enum LinkType
	{
		DynamicLink,
		AppStore
	}

	/// <summary>
	/// For the remote modes, the whole body fetched from remoteUrl must equal enableResponse
	/// exactly.
	/// </summary>
	[Serializable]
	public class PlatformSettingsClass
	{
		public LinkType linkType;
		public ENABLE_PROMO_TYPE type;
		public string remoteUrl;
		public string enableResponse;
	}

	[Serializable]
	public class PlatformSettingsDictionary : SerializableDictionaryBase<CORE.Platforms, PlatformSettingsClass> { }

	[SerializeField] private PlatformSettingsDictionary platformSettings;	
	
	[Header("IMPORTANT!!! To let for application to check installed apps, set BundleIDs manualy to ApplicationManager.BundleIDs)")]
	[SerializeField] private ApplicationManager.ApplicationIdentifier identifier;
	[SerializeField] private string dynamicLink;
	public static ApplicationManager.ApplicationIdentifier Identifier => main.identifier;
	public static string DynamicLink => main.dynamicLink;

	private static PromoManager _main;
	public static PromoManager main => _main;

	private bool Initialized = false;

	/// <summary>
	/// Writes are dropped while the promo is off, so games played then don't count toward the
	/// banner or the message.
	/// </summary>
	public static int GamesCount
	{
		get => PlayerPrefs.GetInt("GamesCount");
		set
		{
			if (IsEnable)
			{
				PlayerPrefs.SetInt("GamesCount", value);
			}
		}
	}

    public static bool InstallPressed
	{
		get => PlayerPrefs.GetInt("InstallPressed") == 1;
		set => PlayerPrefs.SetInt("InstallPressed", value ? 1 : 0);
	}

	public static bool LaunchPressed
	{
		get => PlayerPrefs.GetInt("LaunchPressed") == 1;
		set => PlayerPrefs.SetInt("LaunchPressed", value ? 1 : 0);
	}

	public static bool RewardClaimed
	{
		get => PlayerPrefs.GetInt("RewardClaimed") == 1;
		set => PlayerPrefs.SetInt("RewardClaimed", value ? 1 : 0);
	}

	/// <summary>
	/// The key includes the promoted bundle ID, so a different promoted app starts with the flag
	/// cleared.
	/// </summary>
	public static bool IsRemoteEnable
	{
		get => PlayerPrefs.GetInt("IsRemoteEnable" + main.identifier.BundleID) == 1;
		set => PlayerPrefs.SetInt("IsRemoteEnable" + main.identifier.BundleID, value ? 1 : 0);
	}

	public static bool IsRemoteEnableDisable = false;

	/// <summary>
	/// The date is stored as DateTime.ToBinary text, which keeps the UTC kind. CheckEvent reads it
	/// only once RewardClaimed is true.
	/// </summary>
	public static DateTime ClaimDate
	{
		get => DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("ClaimDate")));
		set => PlayerPrefs.SetString("ClaimDate", value.ToBinary().ToString());
	}

	private static PlatformSettingsClass PlatformSettings => main.platformSettings[CORE.Platform];

	/// <summary>
	/// The first instance becomes main; any later instance removes only this component.
	/// </summary>
	private void Awake()
	{
		if (!_main)
			_main = this;
		else
			Destroy(this);
	}

	/// <summary>
	/// Initializes at once when the promo is already on. Otherwise it starts the remote check,
	/// whose callback calls Initialize on a match.
	/// </summary>
	private void Start()
	{
		btnStartOpen.gameObject.SetActive(IsEnable);
		switch (PlatformSettings.type)
		{
			case ENABLE_PROMO_TYPE.ENABLE:
				Initialize();
				break;
			case ENABLE_PROMO_TYPE.REMOTE_ENABLE:
				if (IsRemoteEnable)
				{
					Initialize();
				}
				else
				{
					CheckRemote();
				}
				break;
			case ENABLE_PROMO_TYPE.REMOTE_ENABLE_DISABLE:
				if (IsRemoteEnableDisable)
				{
					Initialize();
				}
				else
				{
					CheckRemote();
				}
				break;
			case ENABLE_PROMO_TYPE.DISABLE:
				break;
		}
	}

	private void Update()
	{
		if (!IsEnable)
			return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (isStart)
				StartHide();

			if (isBanner)
				BannerHide();
		}
	}

	private void Initialize()
	{
		// The button is set again here because a remote match can switch the promo on after Start.
		// The Initialized flag turns repeat calls into no-ops, so listeners are never added twice.
		btnStartOpen.gameObject.SetActive(IsEnable);
		if (!IsEnable || Initialized)
			return;

		
		StartInit();

		BannerInit();

		MotivatedMesssageInit();

		CheckEvent();

		Initialized = true;
	}

    #region Install

    public static bool IsAppInstalled()
	{
		if (!main)
			return false;

		return ApplicationManager.IsAppInstalled(Identifier.BundleID);
	}

	public static void LaunchOrInstall()
	{
		if (!main)
			return;

		if (IsAppInstalled())
			Launch();
		else
			Install();
	}

	private static void Launch()
	{
		if (!main)
			return;

		ApplicationManager.LaunchApp(Identifier.BundleID);
		// PromoMessage needs this flag, together with an installed app, before it lets the reward
		// be claimed.
		LaunchPressed = true;
	}

	private static void Install()
	{
		if (!main)
			return;

		switch (PlatformSettings.linkType)
		{
			case LinkType.DynamicLink:
				Application.OpenURL(DynamicLink);
				break;
			case LinkType.AppStore:
				ApplicationManager.OpenAppInStore(Identifier);
				break;
		}

		// Set as soon as the link or store page is opened, whether or not the install completes.
		InstallPressed = true;
	}

    #endregion

    #region Start

    [Header("START")]
	[SerializeField] private Button btnStartOpen;
	[SerializeField] private Button btnStartClick;
	[SerializeField] private Button btnStartHide;

	[SerializeField] private GameObject pnlStart;
	[SerializeField] private Text txtStart;
	private bool isStart = false;

	private void StartInit()
	{
		btnStartOpen.onClick.AddListener(StartShow);
		btnStartHide.onClick.AddListener(StartHide);
		btnStartClick.onClick.AddListener(StartClick);
		txtStart.text = "OPEN";
	}

	public static void StartShow()
	{
		if (!main)
			return;

		main.pnlStart.SetActive(true);
		main.isStart = true;
	}

	private void StartHide()
	{
		pnlStart.SetActive(false);
		main.isStart = false;
	}

	private void StartClick()
	{
		LaunchOrInstall();

		AnalyticsAssistant.LogEvent("Promo", "start_clicks", 1);
	}

	#endregion

	#region Banner

	[Header("BANNER")]
	[SerializeField] private Button btnBannerClick;
	[SerializeField] private Button btnBannerHide;

	[SerializeField] private GameObject pnlBanner;
	private bool isBanner = false;

	private void BannerInit()
	{
		btnBannerClick.onClick.AddListener(BannerClick);
		btnBannerHide.onClick.AddListener(BannerHide);
	}

	private void BannerClick()
	{
		LaunchOrInstall();
		AnalyticsAssistant.LogEvent("Promo", "banner_clicks", 1);
	}

	public static void BannerShow()
	{
		if (!main)
			return;

		main.pnlBanner.SetActive(true);
		main.isBanner = true;
	}

	private void BannerHide()
	{
		pnlBanner.SetActive(false);
		main.isBanner = false;
	}

	#endregion

	#region Motivated message

	[Header("MOTIVATED MESSAGE")]
	[SerializeField] private PromoMessage promoMessage;

	[SerializeField] private int reward;

	private void MotivatedMesssageInit()
	{
		promoMessage.Set(new PromoMessage.PromoMessageContent()
		{
			action = LaunchOrInstall,
			reward = reward
		});
	}

	public static void MotivatedMesssageShow()
	{
		if (!main)
			return;

		main.promoMessage.Show();
	}

	#endregion

	/// <summary>
	/// Games 0–2 show nothing, 3–4 show the banner and 5 or more show the reward message. For
	/// example, GamesCount 4 gives the banner and 7 gives the message.
	/// </summary>
	private void CheckEvent()
	{
		if (IsAppInstalled())
			return;

		if (RewardClaimed)
		{
			var days = (DateTime.UtcNow - ClaimDate).TotalDays;
			AnalyticsAssistant.LogEvent("Promo", "days_to_remove", days);
		}

		if (PromoManager.GamesCount >= 3 && PromoManager.GamesCount < 5)
			BannerShow();
		else if (PromoManager.GamesCount >= 5)
			MotivatedMesssageShow();
	}
	
	private void UpdateMotivatedMessage()
	{
		if (!IsEnable)
			return;

		promoMessage.UpdateInfo();
	}

	private static bool IsEnable
	{
		get
		{
			switch (PlatformSettings.type)
			{
				case ENABLE_PROMO_TYPE.ENABLE:
					return true;
				case ENABLE_PROMO_TYPE.REMOTE_ENABLE:
					return IsRemoteEnable;
				case ENABLE_PROMO_TYPE.REMOTE_ENABLE_DISABLE:
					return IsRemoteEnableDisable;
				default:
					return false;
			}
		}
	}

	private const int timeout = 2;

	private Coroutine corotineCheckVersion;

	/// <summary>
	/// A running check is stopped first so that only one callback can fire. A failed request never
	/// calls back, so the promo stays off.
	/// </summary>
	private void CheckRemote()
	{
		if (PlatformSettings.remoteUrl == string.Empty)
			return;

		if (corotineCheckVersion != null)
			StopCoroutine(corotineCheckVersion);

		Debug.Log("PROMO: Check started");
		corotineCheckVersion = StartCoroutine(DownloadPage(PlatformSettings.remoteUrl, (x) =>
		{
			
			if (x == PlatformSettings.enableResponse)
			{
				switch (PlatformSettings.type)
				{
					case ENABLE_PROMO_TYPE.REMOTE_ENABLE:
						IsRemoteEnable = true;
						break;
					case ENABLE_PROMO_TYPE.REMOTE_ENABLE_DISABLE:
						IsRemoteEnableDisable = true;
						break;
				}

				Initialize();
			}

		}));
	}

	/// <summary>
	/// Yields until the request finishes. The callback runs only when the error is empty, and the
	/// using block disposes the request in both cases.
	/// </summary>
	private IEnumerator DownloadPage(string url, UnityAction<string> call)
	{
		using (UnityWebRequest www = UnityWebRequest.Get(url))
		{
			yield return www.Send();

			if (string.IsNullOrEmpty(www.error))
			{
				call.Invoke(www.downloadHandler.text);
			}
			else
			{
				Debug.LogWarning(www.error);
			}
		}
	}
}
