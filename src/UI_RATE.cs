/*
 * Shows a star-rating panel loaded from Resources. Load stores the texts and callbacks in a static
 * message, then instantiates the prefab. Start blurs the background, and only after that finishes
 * does Initialization move the panel onto the top canvas, fill in the texts and show it. Pressing
 * or dragging over the stars sets a 1–5 score, and Rate sends high scores to the store before
 * closing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_RATE : MonoBehaviour, IDragHandler, IPointerDownHandler
{
	private static string keyRated = "keyRated";
    public static bool IsRated
    {
        get
        {
            return PlayerPrefs.GetInt(keyRated) > 0;
        }
        set
        {
            PlayerPrefs.SetInt(keyRated, value ? 1 : 0);
        }
    }

	private static string keyRatediOS = "keyRatediOS";
    public static int iOSRatesCount
    {
        get
        {
            return PlayerPrefs.GetInt(keyRatediOS);
        }
        set
        {
            PlayerPrefs.SetInt(keyRatediOS, value);
        }
    }

	private static RateMessage message = new RateMessage();
	public class RateMessage
	{
		public UnityEngine.Events.UnityAction actionRate;
        public UnityEngine.Events.UnityAction actionClose;
        public string title = "Enjoy game?";
        public string message = "Rate us with your suggestions. You improve us, Thanks!";
        public string later = "Later";
        public string rate = "RATE";
    }

	/// <summary>
	/// A null argument keeps the previous message, or the defaults if none was given yet.
	/// </summary>
	public static void Load(RateMessage msg)
	{
		if (msg != null) message = msg;

		Instantiate(Resources.Load("Prefabs/AndroidRateAppPanel"));
	}

	#region instance props
	[SerializeField] int stars;
	[SerializeField] RectTransform rectPanel;
	[SerializeField] Sprite starActive;
	[SerializeField] Sprite starInactive;
	[SerializeField] List<Image> imgStars;
	Vector2 localCursor;
	float fillAmount;
	[SerializeField] Button btnClose;
	[SerializeField] Button btnRate;

	[SerializeField] private RectTransform pnlMain;
	[SerializeField] private HorizontalLayoutGroup layoutRate;
	[SerializeField] private Image imgIcon;
	[SerializeField] private TextMeshProUGUI txtTitle;
	[SerializeField] private TextMeshProUGUI txtMessage;
	[SerializeField] private TextMeshProUGUI txtClose;
	[SerializeField] private TextMeshProUGUI txtRate;

	[SerializeField] private StaticBlurUI staticBlurUI;
	[SerializeField] private GameObject pnlRate;

	[SerializeField] private Sprite spriteIcon;
	#endregion 

	private void Start(){
		pnlRate.SetActive(false);
		staticBlurUI.RenderBlur(Initialization);
	}
	
	/// <summary>
	/// Falls back to the first Canvas found when no core canvas exists. Setting it as the last
	/// sibling draws the panel above the other UI.
	/// </summary>
	private void Initialization()
	{
		if (CORE.main != null) {
			pnlMain.SetParent(CORE.main.canvasCore);
		}else{
			pnlMain.SetParent (FindObjectOfType<Canvas>().transform);
		}
		pnlMain.localPosition	   = Vector3.zero;
		pnlMain.localScale          = new Vector3 (1f, 1f, 1f);
		pnlMain.anchoredPosition = Vector2.zero;
		pnlMain.sizeDelta = Vector2.zero;
		pnlMain.SetAsLastSibling();

		btnClose.onClick.RemoveAllListeners();
		btnClose.onClick.AddListener(Close);
		btnRate.onClick.RemoveAllListeners();
		btnRate.onClick.AddListener(Rate);

		foreach(Image img in imgStars)
			img.sprite = starActive;

		imgIcon.sprite = spriteIcon;
		txtTitle.text = message.title;
		txtMessage.text = message.message;
		txtClose.text = message.later;
		txtRate.text = message.rate;

		pnlRate.SetActive(true);
	}

    public void OnPointerDown(PointerEventData data)
    {
        CalculateAmount(data);
    }

    public void OnDrag(PointerEventData data)
    {
        CalculateAmount(data);
    }

    private void CalculateAmount(PointerEventData data)
    {

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectPanel, data.position, data.pressEventCamera, out localCursor))
        {
            // The value maps the cursor to a 0–1 fraction across the padded star row. For example,
            // with width 500, padding 25 on each side and the cursor at x 0: (250 + (0 − 25)) /
            // (500 − 50) = 0.5. That falls in [0.4, 0.6), so the score is 3 stars. A fraction
            // outside [0, 1) matches no slot and leaves the score unchanged. The loop assumes at
            // least five star images.
            fillAmount = ((rectPanel.rect.width / 2) + (localCursor.x - layoutRate.padding.left)) / (rectPanel.rect.width - (layoutRate.padding.left + layoutRate.padding.right));
            for (int i = 0; i < 5; i++)
            {
                if (fillAmount >= (float)i / 5 && fillAmount < (float)(i + 1)/5)
                {
                    stars = i + 1;
                    for (int j = 0; j < 5; j++)
                        imgStars[j].sprite = j < stars ? starActive : starInactive;
                }
            }
        }
    }

	void Close(){
		if (message.actionClose != null) message.actionClose();
		staticBlurUI.StopBlur();
		Destroy (pnlMain.gameObject);
	    Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// A score of 4–5, or 0 if no star was ever touched, marks the game rated and opens the store.
	/// Close then runs the close callback as well.
	/// </summary>
	void Rate(){
		if (stars > 3 || stars == 0) {
			IsRated = true;
            RateSystem.OpenAppInMarket();
		}
		if (message.actionRate != null) message.actionRate();
		Close();
	}
}
