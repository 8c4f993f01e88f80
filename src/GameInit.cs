using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sets up a derby match in the Game scene: the arena, the player's car, bots offline or remote
/// cars online, radar and chase camera; starts the match once every car is loaded, crashes cars
/// whose health is gone and calls the finish when one car is left.
/// </summary>
public class GameInit : MonoBehaviour {

    #region MAIN

    static GameInit _main = null;
    public static GameInit main { get { return _main; } }

    void Awake() {
        if (!_main)
            _main = this;
        else
            Destroy(this);
        // As UI_MENU.RunGame does: a match never runs without settings.
        if (Game.Settings == null)
            Game.Set(Game.Mode);
    }

    #endregion

    #region Settings

    [SerializeField] string[] botNames = { "Hunter", "Wrecker", "Blaze", "Viper", "Rhino", "Ghost", "Titan" };
    [SerializeField] Color[] playerColors = { Color.green, Color.red, Color.yellow, Color.cyan, Color.magenta, Color.blue };
    /// <summary>
    /// Health of a car whose prefab sets no HealthFull.
    /// </summary>
    [SerializeField] int health = 100;
    /// <summary>
    /// Online, the match starts after this many seconds even if not every car has arrived.
    /// </summary>
    [SerializeField] float loadTimeout = 30f;
    /// <summary>
    /// Bots drive at a throttle between these two values.
    /// </summary>
    [SerializeField] Vector2 botGas = new Vector2(0.6f, 1f);
    [SerializeField] float botRamDistance = 4f;
    [SerializeField] float botReverseTime = 1.5f;
    /// <summary>
    /// A bot that drives this long without moving a metre (pinned against a wreck) backs off too.
    /// </summary>
    [SerializeField] float botStuckTime = 2f;

    const string keyCar = "car";

    #endregion

    public static event UnityAction OnLoadedCarSettings;
    public static event UnityAction OnStart;
    public static event UnityAction OnFinish;

    public RCCCarControllerV2 playerController;
    public Transform playerTransform;
    public Rigidbody playerRigid;
    public PlayerData playerData;

    public ArenaManager arenaManager;

    /// <summary>
    /// Cars still in play, with their controllers at the same index.
    /// </summary>
    public List<GameObject> targets = new List<GameObject>();
    public List<RCCCarControllerV2> targetsCarController = new List<RCCCarControllerV2>();

    List<PlayerData> crashed = new List<PlayerData>();
    bool started, finished;
    Vector3 lastPosition;
    Dictionary<RCCCarControllerV2, float> botReverse = new Dictionary<RCCCarControllerV2, float>();
    Dictionary<RCCCarControllerV2, (Vector3 position, float time)> botMoved = new Dictionary<RCCCarControllerV2, (Vector3 position, float time)>();

    /// <summary>
    /// Players a match holds offline (the mode's MaxPlayers); online the room's player count rules.
    /// </summary>
    public int PlayersCount {
        get { return Game.Settings.MaxPlayers; }
    }

    public int PlayersAlive {
        get { return targetsCarController.Count(x => x && Data(x).player.Health > 0); }
    }

    /// <summary>
    /// Metres the player's car drove before it crashed.
    /// </summary>
    public float Distance { get; private set; }

    #region START

    void Start() {
        UI_GAME.Main(false);
        UI_GAME.HUD(false);
        UI_GAME.Dashboard(false);
        LoadArena();
        SpawnPlayer();
        if (!Game.IsOnline)
            SpawnBots();
        StartCoroutine(StartNumerator());
    }

    void LoadArena() {
        GameObject prefab = Prefab(ASSETBUNDLES.main ? ASSETBUNDLES.KeyArenas : null, ARENAS.main ? ARENAS.main.arenas : null, Game.Settings.ArenaID);
        if (prefab)
            arenaManager = Instantiate(prefab).GetComponentInChildren<ArenaManager>();
        else
            Debug.LogError("Arena " + Game.Settings.ArenaID + " is not loaded.");
        // An arena placed in the scene serves when none came from the bundle.
        if (!arenaManager)
            arenaManager = FindObjectOfType<ArenaManager>();
    }

    /// <summary>
    /// Prefab from the loaded bundle, or from the ARENAS lists when bundles are not used.
    /// </summary>
    static GameObject Prefab(string bundleKey, List<GameObject> list, string name) {
        if (bundleKey != null && ASSETBUNDLES.Bundles.ContainsKey(bundleKey))
            return ASSETBUNDLES.LoadAsset<GameObject>(bundleKey, name);
        return list != null ? list.Find(x => x && x.name == name) : null;
    }

    RCCCarControllerV2 SpawnCar(int carID, int index, bool network) {
        Vector3 position;
        Quaternion rotation;
        arenaManager.SpawnPoint(index, PlayersCount, out position, out rotation);
        string carName = CONTENT.CARS[carID];
        GameObject go = network
            ? PhotonNetwork.Instantiate(carName, position, rotation, 0)
            : Instantiate(Prefab(ASSETBUNDLES.main ? ASSETBUNDLES.KeyCars : null, ARENAS.main ? ARENAS.main.cars : null, carName), position, rotation);
        RCCCarControllerV2 car = go.GetComponent<RCCCarControllerV2>();
        car.playerData.vehicle.id = carID;
        car.canControl = false;
        return car;
    }

    void SpawnPlayer() {
        int id = CARS.SelectedID;
        int networkID = Game.IsOnline ? PhotonNetwork.player.ID : 0;
        int index = Game.IsOnline ? Mathf.Max(0, PlayersPool.GetID(networkID)) : 0;
        RCCCarControllerV2 car = SpawnCar(id, index, Game.IsOnline);
        PlayerData data = SetPlayer(car, Statistics.NickNameGet(), networkID);

        CUSTOMIZATION customization = car.GetComponentInChildren<CUSTOMIZATION>();
        if (customization)
            customization.Load();
        playerController = car;
        playerTransform = car.transform;
        playerRigid = car.GetComponent<Rigidbody>();
        playerData = data;
        // The dashboard and health bar show the followed car (RCCCarCamera moves them on).
        car.restartDashBoard = car.enableBar = true;
        if (OnLoadedCarSettings != null)
            OnLoadedCarSettings();
        if (customization)
            customization.Apply();
        // Remote players dress this car from the look published with the player.
        if (Game.IsOnline)
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { keyCar, Pack(data.vehicle) } });

        AddTarget(car, data, true);
        lastPosition = playerTransform.position;
        RCCCarCamera.instance.RefreshCamera();
        if (UI_GAME_SETTINGS.main)
            UI_GAME_SETTINGS.main.CameraSet(car);
    }

    void SpawnBots() {
        List<int> cars = CONTENT.CARS.Keys.ToList();
        for (int i = 1; i < PlayersCount; i++) {
            RCCCarControllerV2 car = SpawnCar(cars[Random.Range(0, cars.Count)], i, false);
            PlayerData data = SetPlayer(car, botNames[(i - 1) % botNames.Length], i);
            CUSTOMIZATION customization = car.GetComponentInChildren<CUSTOMIZATION>();
            if (customization) {
                customization.LoadRandom();
                customization.Apply();
            }
            AddTarget(car, data, false);
        }
    }

    /// <summary>
    /// A remote player's car, instantiated through Photon, joins the match.
    /// </summary>
    public void CreateClient(RCCCarControllerV2 controller, PhotonPlayer sender) {
        PlayerData data = SetPlayer(controller, sender.NickName, sender.ID);
        CUSTOMIZATION customization = controller.GetComponentInChildren<CUSTOMIZATION>();
        float[] look = sender.CustomProperties != null && sender.CustomProperties.ContainsKey(keyCar) ? sender.CustomProperties[keyCar] as float[] : null;
        if (look != null)
            Unpack(look, data.vehicle);
        else if (customization)
            customization.Load();
        if (customization)
            customization.Apply();
        controller.canControl = false;
        AddTarget(controller, data, false);
        LOADING.SetPlayersLoaded(PlayersPool.Players.Count(x => x.player.IsLoaded), PhotonNetwork.room.PlayerCount, PhotonNetwork.room.MaxPlayers);
    }

    PlayerData SetPlayer(RCCCarControllerV2 car, string nickName, int networkID) {
        PlayerData data = Data(car);
        InfoPlayer p = data.player;
        p.name = nickName;
        p.networkID = networkID;
        p.HealthFull = p.HealthFull > 0 ? p.HealthFull : health;
        p.Health = p.HealthFull;
        p.damage = 0;
        p.Kills = 0;
        p.Lives = Game.Settings.Lives;
        p.Color = playerColors[Mathf.Abs(networkID) % playerColors.Length];
        p.IsLoaded = true;
        // Online, PlayerSync names the car after its view.
        if (!Game.IsOnline)
            car.gameObject.name = nickName;
        CAR_UI carUI = car.GetComponentInChildren<CAR_UI>(true);
        if (carUI) {
            carUI.NickNameSet(nickName);
            carUI.NickNameSetColor(p.Color);
        }
        return data;
    }

    void AddTarget(RCCCarControllerV2 car, PlayerData data, bool isPlayer) {
        PlayersPool.Add(data);
        if (Radar.main)
            Radar.main.CreateTarget(data.player, car.transform, isPlayer);
        targets.Add(car.gameObject);
        targetsCarController.Add(car);
        if (started && !Game.IsOnline)
            car.canControl = true;
    }

    /// <summary>
    /// Waits for every car (online: every player of the room), then hands the cars over to their
    /// drivers.
    /// </summary>
    IEnumerator StartNumerator() {
        float wait = 0;
        while (!PlayersPool.IsAllLoaded() && wait < loadTimeout) {
            wait += Time.unscaledDeltaTime;
            yield return null;
        }
        started = true;
        LOADING.Hide();
        // Remote cars are moved by PlayerSync, the local ones by their drivers.
        foreach (RCCCarControllerV2 car in targetsCarController)
            if (car == playerController || !Game.IsOnline)
                car.canControl = true;
        UI_GAME.Main(true);
        UI_GAME.HUD(true);
        UI_GAME.Dashboard(true);
        if (OnStart != null)
            OnStart();
    }

    #endregion

    #region MATCH

    void Update() {
        if (!started || finished)
            return;
        if (playerTransform && crashed.IndexOf(playerData) < 0) {
            Distance += Vector3.Distance(lastPosition, playerTransform.position);
            lastPosition = playerTransform.position;
        }
        RefreshTargets();
        if (targets.Count <= 1) {
            UI_GAME_FINISH.Finish();
            return;
        }
        DriveBots();
    }

    /// <summary>
    /// Crashes every car whose health is gone (or whose object went away) and takes it out of play.
    /// </summary>
    public void RefreshTargets() {
        for (int i = targetsCarController.Count - 1; i >= 0; i--) {
            RCCCarControllerV2 car = targetsCarController[i];
            if (car && car.gameObject.activeInHierarchy && Data(car).player.Health > 0)
                continue;
            targets.RemoveAt(i);
            targetsCarController.RemoveAt(i);
            if (car)
                Crash(car);
        }
    }

    void Crash(RCCCarControllerV2 car) {
        crashed.Add(Data(car));
        car.canControl = false;
        car.CarCrash();
        CarManager manager = car.GetComponent<CarManager>();
        if (manager && manager.Effects)
            manager.Effects.Detonate();
        if (Radar.main && Radar.main.transformEnemies.Contains(car.transform))
            Radar.main.DestractedTarget(car.transform);
        // The player watches the others once its own car is out.
        if (car == playerController && targets.Count > 1)
            RCCCarCamera.instance.AutoChangeCameraTarget();
    }

    /// <summary>
    /// Place of a player: crashed cars rank behind every car still in play, the first crashed
    /// last; cars in play rank among themselves by damage dealt.
    /// </summary>
    public int PlaceOf(PlayerData data) {
        int index = crashed.IndexOf(data);
        if (index >= 0)
            return PlayersPool.Players.Count - index;
        return 1 + targetsCarController.Count(x => x && Data(x) != data && Data(x).player.damage > data.player.damage);
    }

    static PlayerData Data(RCCCarControllerV2 car) {
        return car.playerData;
    }

    /// <summary>
    /// Raised by UI_GAME_FINISH once the finish screen is up; the match stops here.
    /// </summary>
    public static void Finished() {
        if (main)
            main.finished = true;
        if (OnFinish != null)
            OnFinish();
    }

    #endregion

    #region BOTS

    /// <summary>
    /// Bots (offline cars, and the player's car in DerbyMode) steer at the nearest other car, and
    /// back off for a while after reaching it so they can ram again, or when they cannot move.
    /// </summary>
    void DriveBots() {
        foreach (RCCCarControllerV2 bot in targetsCarController) {
            if (!bot || !(bot == playerController ? bot.DerbyMode : !Game.IsOnline))
                continue;
            Transform target = targets.Where(x => x != bot.gameObject).OrderBy(x => Vector3.Distance(x.transform.position, bot.transform.position)).Select(x => x.transform).FirstOrDefault();
            if (!target)
                continue;
            Vector3 local = bot.transform.InverseTransformPoint(target.position);
            float reverse;
            botReverse.TryGetValue(bot, out reverse);
            (Vector3 position, float time) moved;
            if (!bot.canControl || !botMoved.TryGetValue(bot, out moved) || Vector3.Distance(moved.position, bot.transform.position) > 1f)
                botMoved[bot] = moved = (bot.transform.position, Time.time);
            if (reverse < Time.time && (local.magnitude < botRamDistance || Time.time - moved.time > botStuckTime)) {
                botReverse[bot] = reverse = Time.time + botReverseTime;
                botMoved[bot] = (bot.transform.position, reverse);
            }
            bool back = reverse > Time.time;
            float steer = Mathf.Clamp(local.x / Mathf.Max(1f, local.magnitude) * 2f, -1f, 1f);
            bot.steerInput = back ? -steer : steer;
            bot.gasInput = back ? 0f : Mathf.Lerp(botGas.x, botGas.y, Mathf.Clamp01(local.z / 10f));
            bot.brakeInput = back ? 1f : 0f;
        }
    }

    #endregion

    #region LOOK

    /// <summary>
    /// A car's look as floats (Photon sends float arrays as they are).
    /// </summary>
    static float[] Pack(InfoVehicle v) {
        List<float> f = new List<float> { v.vinyl, (int)v.hoodStyle, v.windowToning, v.rims, v.shadowColorHue, v.shadowBrightness };
        foreach (Color c in new[] { v.bodyColor, v.vinylColor, v.hoodColor, v.windowColor, v.rimsColor, v.caliperColor })
            f.AddRange(new[] { c.r, c.g, c.b, c.a });
        return f.ToArray();
    }

    static void Unpack(float[] f, InfoVehicle v) {
        v.vinyl = (int)f[0];
        v.hoodStyle = (CAR_PARTS_STYLE)(int)f[1];
        v.windowToning = f[2];
        v.rims = (int)f[3];
        v.shadowColorHue = f[4];
        v.shadowBrightness = f[5];
        Color[] c = new Color[6];
        for (int i = 0; i < 6; i++)
            c[i] = new Color(f[6 + i * 4], f[7 + i * 4], f[8 + i * 4], f[9 + i * 4]);
        v.bodyColor = c[0];
        v.vinylColor = c[1];
        v.hoodColor = c[2];
        v.windowColor = c[3];
        v.rimsColor = c[4];
        v.caliperColor = c[5];
    }

    #endregion
}
