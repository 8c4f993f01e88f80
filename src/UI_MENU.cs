/*
 * Drives the main menu: a singleton component that, once Init is called, wires the buttons, spawns
 * one hidden instance per entry in CONTENT.CARS under carPos plus a "new car" placeholder, and
 * shows one at a time. The shown car is tracked by the static _CarArrayID and by carSelectType,
 * and CarUI redraws the lock state, price and buttons from them. Play opens the modes panel, and a
 * chosen mode reaches RunGame, which starts or stops matchmaking and switches the layout through
 * PlayButton. The static accessors read through main, so Awake must have run and Init must have
 * filled the lists before they are used.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;

public class UI_MENU : MonoBehaviour
{
    /// <summary>
    /// These accessors go through main and the current _CarArrayID, so they throw when no menu
    /// instance exists or before Init has filled carsInfo.
    /// </summary>
    public static List<CarManager> CarManagers { get { return main.carManagers; } }
    public static InfoVehicle CarInfo { get { return main.carsInfo[_CarArrayID]; } }
    public static int CarArrayID { get { return _CarArrayID; } }
    public static int CarID { get { return main.carsInfo[_CarArrayID].id; } }
    /// <summary>
    /// Reads the carManager field rather than cars[_CarArrayID], so it follows whichever car was
    /// last assigned to that field in Init's loop or in Select.
    /// </summary>
    public static CUSTOMIZATION CarCustomization { get { return main.carManager.Customization; } }
    public static CarManager CarManager { get { return main.carManager; } }

    /// <summary>
    /// cars and carsInfo are filled together in Init, so index i refers to the same car in both,
    /// and _CarArrayID indexes both.
    /// </summary>
    public List<GameObject> cars;
    public  List<InfoVehicle> carsInfo;
    public enum CarSelectDirection
    {
        LEFT,
        RIGHT
    };
    /// <summary>
    /// Static, so the index is shared by every reader of the static accessors; while the new-car
    /// placeholder is shown it keeps the last real car's index.
    /// </summary>
    static int _CarArrayID = 0;
    private List<CarManager> carManagers = new List<CarManager>();
    CarManager carManager;

    public TextMeshProUGUI txtCoins;
    public TextMeshProUGUI txtCash;
    public UIUnitFrame_Bar barExp;
    public TextMeshProUGUI txtLevel;
    public Button btnMarket;
    public Button btnSettings;
    public Button btnPlay;
    public Button btnRight;
    public Button btnLeft;
    public Button btnCustomization;
    public Button btnAddMyCar;
    public Button btnProfile;

    public GameObject currencyCOINS;
    public GameObject currencyCASH;

    [SerializeField]
    private TextMeshProUGUI txtPriceCash;
    [SerializeField]
    private TextMeshProUGUI txtPriceCoins;
    public Button btnBuy;
    public TextMeshProUGUI txtBuy;
    public CanvasGroup canvasGroupBuy;

    public Transform carPos;

    public UIGroup pnlMenuMain;
    public UIWindow pnlMenuPlay;
    [SerializeField]
    private UIGroup pnlMenuTop;
    public UIWindow pnlSettings;

    [SerializeField]
    private UIGroup pnlNewCar;
    [SerializeField]
    private UIGroup pnlLocked;
    public GameObject NewCarPrefab;
    GameObject goNewCar;

    public bool isNewCar;

    public Image imgAvatar;

    public Canvas canvasMain;

    [SerializeField]
    private UIWindow pnlModes;
    [SerializeField]
    private Button btnModesBack;
    [SerializeField]
    private ButtonModesManager btnModesClassic;
    [SerializeField]
    private ButtonModesManager btnModesAI;
    [SerializeField]
    private ButtonModesManager btnModesDeathmatch;
    [SerializeField]
    private ButtonModesManager btnModesSurvive;
    [SerializeField]
    private ButtonModesManager btnModesPrivate;

    private static UI_MENU _main;
    public static UI_MENU main
    {
        get { return _main; }
    }

    /// <summary>
    /// The first instance becomes main; a later one destroys only this component, not its
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (!_main)
            _main = this;
        else
            Destroy(this);
    }

    [SerializeField]
    private CameraView startModeView;
    [SerializeField]
    private UnityEngine.Animator animatorPanelModes;
    [SerializeField]
    private UnityEngine.Animator animatorTriangle;
    [SerializeField]
    private UnityEngine.Animator animatorCircle;
    [SerializeField]
    private UIGroup groupCircle;

    [SerializeField]
    private UIGroup bgPlay;

    bool isPlaying;

    [SerializeField]
    private UIGroup pnlInfoAddcar;
    [SerializeField]
    private Button btnInfoAddcar;

    CarSelectType carSelectType;

    [SerializeField]
    private UnityEngine.Animator animatorPlayBorder;

    [SerializeField]
    private GameObject pnlBtnCustomization;

    [SerializeField]
    private UnityEngine.Animator animatorLevelRestricted;

    [SerializeField]
    private RewardButton btnReward;

    [SerializeField]
    private GameObject pnlPlayAI;
    [SerializeField]
    private Button btnPlayAI;

    bool parallelMode;

    [SerializeField]
    private UIGroup pnlInfoParallel;
    [SerializeField]
    private Button btnInfoParallel;

    public void Init()
    {
        btnMarket.onClick.AddListener(Market);
        btnSettings.onClick.AddListener(Settings);
        btnPlay.onClick.AddListener(Play);
        // Lambdas are needed here because SelectDirection takes an argument that onClick cannot
        // pass.
        btnRight.onClick.AddListener(delegate
        {
            SelectDirection(CarSelectDirection.RIGHT);
        });
        btnLeft.onClick.AddListener(delegate
        {
            SelectDirection(CarSelectDirection.LEFT);
        });
        btnBuy.onClick.AddListener(delegate
        {
            Buy();
        });
        btnCustomization.onClick.AddListener(Customization);
        btnAddMyCar.onClick.AddListener(AddMyCar);
        btnInfoAddcar.onClick.AddListener(InfoAddcarToggle);
        // The method group is bound to UI_PROFILE.main as it is when Init runs, so that instance
        // must already exist.
        btnProfile.onClick.AddListener(UI_PROFILE.main.Open);

        btnModesBack.onClick.AddListener(ModesBack);
        btnModesClassic.SetSingleListener(ModeClassic);
        btnModesAI.SetSingleListener(ModeAI);
        btnModesDeathmatch.SetSingleListener(ModeDeathmatch);
        btnModesSurvive.SetSingleListener(ModeSurvive);
        btnModesPrivate.SetSingleListener(ModePrivate);

        btnPlayAI.onClick.AddListener(PlayAI);

        btnInfoParallel.onClick.AddListener(InfoParallelToggle);

        // Each car prefab is loaded from the cars asset bundle, spawned at carPos, its vehicle
        // data appended to carsInfo in the same order as cars, and then hidden.
        foreach (KeyValuePair<int, string> car in CONTENT.CARS)
        {
            GameObject crPref = ASSETBUNDLES.LoadAsset<GameObject>(ASSETBUNDLES.KeyCars, car.Value);
            GameObject go = Instantiate(crPref, carPos.transform.position, carPos.transform.rotation);
            carsInfo.Add(go.GetComponent<PlayerInfo>().data.vehicle);
            go.transform.SetParent(carPos);
            Rigidbody gorb = go.GetComponent<Rigidbody>();
            // Plain assignment discards any constraints set on the prefab before the rotation flag
            // is added.
            gorb.constraints = RigidbodyConstraints.FreezePositionX;
            // Added to the position freeze, so both FreezePositionX and FreezeRotationX stay in effect.
            gorb.constraints |= RigidbodyConstraints.FreezeRotationX;
            cars.Add(go);
            go.SetActive(false);
            // carManager is pointed at each new car in turn because CarCustomization reads that
            // field, so Load and Apply act on this car; after the loop it refers to the last car
            // until Select reassigns it.
            carManager = go.GetComponent<CarManager>();
            carManagers.Add(carManager);
            CarCustomization.Load();
            CarCustomization.Apply();
        }
        // The placeholder takes the prefab's own position but carPos's rotation.
        goNewCar = Instantiate(NewCarPrefab, NewCarPrefab.transform.position, carPos.transform.rotation);
        goNewCar.transform.SetParent(carPos);
        goNewCar.SetActive(false);

        // Select needs a valid index, so CARS.SelectedID must match the id of one of the loaded
        // cars.
        Select(carsInfo.IndexOf(carsInfo.Find(x => x.id == CARS.SelectedID)));
        StartCoroutine(StartVisualizationNumerator());

        // Each menu session starts with parallel mode off.
        Game.ParallelMode = false;

        SetInfoAddcar(isInfoAddCar);
        SetInfoParallel(isInfoParallel);

        // When already connected, the menu opens straight into the playing layout, and
        // PlayButton(true) reads Game.Settings.ParallelMode, so Game.Settings must be set at that
        // point.
        if (PhotonNetwork.connected)
        {
            MatchMaking.main.CheckPlayers();
            PlayShow();
            PlayButton(true);
        }
        else
        {
            UI_CORE.PlayersClear();
            pnlPlayAI.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the bar's limit first, waits one fixed update, then animates the cash, coins,
    /// experience and level counters once the loading screen's hide callback runs.
    /// </summary>
    IEnumerator StartVisualizationNumerator()
    {
        barExp.maxValue = CORE.ExpLimit;
        yield return new WaitForFixedUpdate();
        LOADING.Hide(() =>
        {
            CLASSES.LoadIntValue(txtCash, Currency.Get(CURRENCY.CASH), 0.3f, 0.01f, "###,###,##0");
            CLASSES.LoadIntValue(txtCoins, Currency.Get(CURRENCY.COINS), 0.3f, 0.01f, "###,###,##0");
            CLASSES.LoadIntValue(barExp, Currency.ExtraExp, 0.3f, 0.01f, "### ### ##0");
            CLASSES.LoadIntValue(txtLevel, Currency.Level, 0.3f, 0.01f, "### ### ##0");
        });
    }
    public void Market()
    {
        UI_MARKET.main.Open();
    }
    public void Settings()
    {
        UI_SETTINGS.main.Open();
    }
    /// <summary>
    /// Acts as a toggle: when idle it opens the modes panel, and when a game is running it stops it
    /// through RunGame(false).
    /// </summary>
    void Play()
    {
        if (!IsPlaying)
        {
            PlayShow();
            ModesShow();
        }
        else
        {
            RunGame(false);
        }
    }
    void PlayShow()
    {
        bl_CameraOrbit.main.SetCameraView(startModeView);
        bl_CameraOrbit.main.AutoRotate = false;

        pnlMenuMain.Hide();
        pnlMenuTop.Hide();

        bgPlay.Show();
    }
    void PlayHide()
    {
        bl_CameraOrbit.main.AutoRotate = true;

        pnlMenuMain.Show();
        pnlMenuTop.Show();

        bgPlay.Hide();
    }
    /// <summary>
    /// Classic is unavailable while parallelMode is set, leaving AI as the only playable choice for
    /// a parallel run; the last three modes are marked as coming soon.
    /// </summary>
    public void ModesShow()
    {
        pnlModes.Show();
        animatorPanelModes.Play("swipe");

        pnlMenuPlay.Hide();

        btnModesAI.SetAvailable();

        if (parallelMode)
        {
            btnModesClassic.SetUnavailable();
        }
        else
        {
            btnModesClassic.SetAvailable();
        }

        btnModesAI.SetAvailable();
        btnModesDeathmatch.SetComingSoon();
        btnModesSurvive.SetComingSoon();
        btnModesPrivate.SetComingSoon();
    }
    void ModesHide()
    {
        pnlModes.Hide();
        animatorPanelModes.Play("Idle");

        pnlMenuPlay.Show();
    }
    /// <summary>
    /// The main layout comes back only when no game is running, and parallelMode is cleared so the
    /// next Play shows the normal mode list.
    /// </summary>
    void ModesBack()
    {
        ModesHide();
        if (!IsPlaying)
            PlayHide();
        parallelMode = false;
    }

    void ModeClassic()
    {
        Game.Set(GameMode.CLASSIC);
        RunGame(true);
    }
    /// <summary>
    /// The parallel branch loads the Game scene directly without RunGame, so isPlaying and
    /// matchmaking stay as they were; Random.Range excludes its upper bound, so with 3 arenas the
    /// index is 0, 1 or 2.
    /// </summary>
    void ModeAI()
    {
        if (parallelMode)
        {
            Game.ParallelMode = true;
            GameSettings sett = Game.Get(GameMode.CLASSIC_OFFLAIN);
            sett.ArenaID = CONTENT.ARENAS[UnityEngine.Random.Range(0, CONTENT.ARENAS.Count)];
            Game.SetParallel(sett);
            LOADING.LoadScene("Game");

        }
        else
        {
            Game.Set(GameMode.CLASSIC_OFFLAIN);
            RunGame(true);
        }
    }
    void ModeDeathmatch()
    {
    }
    void ModeSurvive()
    {
    }
    void ModePrivate()
    {
    }

    /// <summary>
    /// Reads false when no menu instance exists.
    /// </summary>
    public static bool IsPlaying { get { return main ? main.isPlaying : false; } }
    /// <summary>
    /// Returns early when the requested state matches isPlaying, so repeated calls don't restart
    /// the timer or matchmaking.
    /// </summary>
    public void RunGame(bool start)
    {
        if (start == isPlaying)
            return;

        if (start)
            UI_CORE.TimerStart();
        else
            UI_CORE.TimerClear();

        // Fills in the settings from the current mode before matchmaking starts or stops and
        // before PlayButton reads Game.Settings.ParallelMode.
        if (Game.Settings == null)
            Game.Set(Game.Mode);

        if (start)
            MatchMaking.StartGame();
        else
            MatchMaking.StopGame();

        if (!start)
        {
            UI_CORE.PlayersClear();
            ModesHide();
        }

        if (start)
        {
            AnalyticsAssistant.LogEvent("start_mode", Game.Mode.ToString(), 1);
        }

        PlayButton(start);

        ModesHide();
    }

    /// <summary>
    /// Sets isPlaying, which RunGame's early return and Play's branch rely on, then zooms the
    /// camera by -0.5 when starting and by 0.5 when stopping and swaps the panels.
    /// </summary>
    void PlayButton(bool start)
    {
        isPlaying = start;
        bl_CameraOrbit.main.SetCameraView(new CameraView() { changeZoom = true, zoom = start ? -0.5f : 0.5f });
        if (start)
            pnlMenuMain.Hide();
        else
            pnlMenuMain.Show();

        if (start)
            pnlMenuTop.Hide();
        else
            pnlMenuTop.Show();

        if (start)
            bgPlay.Show();
        else
            bgPlay.Hide();

        animatorTriangle.Play(start ? "triangle" : "Idle");
        if (start)
            groupCircle.Show();
        else
            groupCircle.Hide();
        animatorCircle.Play(start ? "circle" : "Idle");

        // The AI panel shows only while a game is running with parallel settings.
        pnlPlayAI.SetActive(start && Game.Settings.ParallelMode);
    }
    void Customization()
    {
        UI_CUSTOMIZATION.main.Open();
    }
    void AddMyCar()
    {
        RateSystem.OpenAppInMarket();
    }
    /// <summary>
    /// The flag is stored inverted: a missing key reads as 0 and so as true, which shows the info
    /// panel on first launch; true writes 0 and false writes 1.
    /// </summary>
    static bool isInfoAddCar
    {
        get { return PlayerPrefs.GetInt("info_add_car") == 0; }
        set { PlayerPrefs.SetInt("info_add_car", value ? 0 : 1); }
    }
    void InfoAddcarToggle()
    {
        isInfoAddCar = !isInfoAddCar;
        SetInfoAddcar(isInfoAddCar);
    }
    void SetInfoAddcar(bool value)
    {
        if (value)
            pnlInfoAddcar.Show();
        else
            pnlInfoAddcar.Hide();
    }
    /// <summary>
    /// The placeholder sits between the last and the first car in a ring: with 5 cars, RIGHT from
    /// index 4 shows it, RIGHT again goes to 0, LEFT from it goes to 4, and LEFT from 0 shows it.
    /// </summary>
    public void SelectDirection(CarSelectDirection direction)
    {
        if (carSelectType != CarSelectType.NEWCAR)
            if ((direction == CarSelectDirection.RIGHT && CarArrayID == cars.Count - 1) ||
                (direction == CarSelectDirection.LEFT && CarArrayID == 0))
            {
                SelectNewCar();
                return;
            }

        Select((carSelectType == CarSelectType.NEWCAR && direction == CarSelectDirection.LEFT) ? cars.Count - 1 :
               (carSelectType == CarSelectType.NEWCAR && direction == CarSelectDirection.RIGHT) ? 0 :
               (direction == CarSelectDirection.LEFT) ? CarArrayID - 1 : CarArrayID + 1);
    }

    /// <summary>
    /// The car counts as UNLOCKED when CARS.CarGet returns true for its id; carManager is
    /// reassigned before CarCustomization is used, so Load, Apply and CarUI act on the shown car.
    /// </summary>
    public void Select(int arrayID)
    {
        _CarArrayID = arrayID;
        carSelectType = CARS.CarGet(carsInfo[arrayID].id) ? CarSelectType.UNLOCKED : CarSelectType.LOCKED;
        cars.ForEach(car => { car.gameObject.SetActive(false); });
        goNewCar.SetActive(false);

        cars[arrayID].transform.position = carPos.transform.position;
        cars[arrayID].gameObject.SetActive(true);
        carManager = cars[arrayID].GetComponent<CarManager>();
        CarCustomization.Load();
        CarCustomization.Apply();
        CarUI();
        // SelectedID changes only for unlocked cars, so browsing locked cars keeps the last usable
        // car selected.
        if (CARS.CarGet(CarInfo.id))
            CARS.SelectedID = CarInfo.id;
    }
    /// <summary>
    /// _CarArrayID and carManager are left unchanged, so CarUI still reads the previously shown
    /// car's price here.
    /// </summary>
    void SelectNewCar()
    {
        carSelectType = CarSelectType.NEWCAR;
        cars.ForEach(car => { car.gameObject.SetActive(false); });
        goNewCar.SetActive(true);
        CarUI();
        StartPromo.Show();
    }

    public enum CarSelectType
    {
        LOCKED, UNLOCKED, NEWCAR
    };

    /// <summary>
    /// An animator speed of 0 freezes the play border for locked cars and the placeholder.
    /// </summary>
    public void CarUI()
    {
        pnlBtnCustomization.SetActive(carSelectType == CarSelectType.UNLOCKED);
        animatorPlayBorder.speed = (carSelectType == CarSelectType.UNLOCKED) ? 1 : 0;
        if (carSelectType == CarSelectType.LOCKED)
            pnlLocked.Show();
        else
            pnlLocked.Hide();
        if (carSelectType == CarSelectType.NEWCAR)
            pnlNewCar.Show();
        else
            pnlNewCar.Hide();

        currencyCOINS.SetActive(CarCustomization.Price.Currency.currency == CURRENCY.COINS);
        currencyCASH.SetActive(CarCustomization.Price.Currency.currency == CURRENCY.CASH);
        // Only the matching currency shows the value: 25000 formats as "25,000" under a
        // comma-grouping culture, and the other currency shows "0".
        txtPriceCash.text = (CarCustomization.Price.Currency.currency == CURRENCY.CASH ? CarCustomization.Price.Currency.value.ToString("###,###,##0") : "0");
        txtPriceCoins.text = (CarCustomization.Price.Currency.currency == CURRENCY.COINS ? CarCustomization.Price.Currency.value.ToString("###,###,##0") : "0");

        if (carSelectType == CarSelectType.NEWCAR)
            pnlMenuPlay.Hide(true);
        else
            pnlMenuPlay.Show(true);

        btnPlay.interactable = carSelectType == CarSelectType.UNLOCKED;

        // Below the required level the buy button is half transparent and reads, for example,
        // "LEVEL 10" when level 10 is required.
        canvasGroupBuy.alpha = Currency.Level >= CarCustomization.Price.Level ? 1 : 0.5f;
        txtBuy.text = Currency.Level >= CarCustomization.Price.Level ? "BUY" : "LEVEL " + CarCustomization.Price.Level;
    }

    /// <summary>
    /// The level check runs first; otherwise only the restriction animation plays.
    /// </summary>
    public void Buy()
    {
        if (Currency.Level >= CarCustomization.Price.Level)
        {
            Currency.Buy(CarCustomization.Price.Currency, delegate
            {
                CARS.CarSet(CarInfo.id);
                // The state is read back from CARS.CarGet rather than set to UNLOCKED directly,
                // and CarArrayID is read when the callback runs.
                carSelectType = CARS.CarGet(carsInfo[CarArrayID].id) ? CarSelectType.UNLOCKED : CarSelectType.LOCKED;
                CarUI();
                AnalyticsAssistant.LogEvent("buy_car", carsInfo[CarArrayID].id.ToString(), 1);
            });
        }
        else
        {
            BuyRestrictionMessage();
        }
    }
    public void BuyRestrictionMessage()
    {
        animatorLevelRestricted.Play("level_restricted");
    }

    /// <summary>
    /// Does nothing when no menu instance exists.
    /// </summary>
    public static void RewardButtonPlay()
    {
        if (!main)
            return;

        main.btnReward.RewardPlay();
    }
    /// <summary>
    /// parallelMode is set before ModesShow so that Classic is shown as unavailable.
    /// </summary>
    void PlayAI()
    {
        parallelMode = true;
        ModesShow();
    }
    /// <summary>
    /// Uses the same inverted storage as isInfoAddCar, so the parallel info panel shows until it is
    /// toggled off.
    /// </summary>
    static bool isInfoParallel
    {
        get { return PlayerPrefs.GetInt("info_parallel") == 0; }
        set { PlayerPrefs.SetInt("info_parallel", value ? 0 : 1); }
    }
    void InfoParallelToggle()
    {
        isInfoParallel = !isInfoParallel;
        SetInfoParallel(isInfoParallel);
    }
    void SetInfoParallel(bool value)
    {
        if (value)
            pnlInfoParallel.Show();
        else
            pnlInfoParallel.Hide();
    }
}
