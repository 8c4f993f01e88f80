/*
 * Runs matchmaking on Photon PUN: StartGame picks a random arena, then starts an offline match at
 * once or connects to Photon. From there control moves through Photon callbacks: connected to
 * master, join lobby, then on each room list update join a random room or scan the list, creating
 * a room when nothing fits. Every create, join and player arrival or departure runs CheckPlayers,
 * and when the master client sees a full room it closes the room and sends a StartMatch RPC to
 * everyone. A max-CCU refusal sets a flag, so the disconnect that follows schedules StartGame
 * again after five seconds instead of returning to the menu.
 */
using System.Collections;
using UnityEngine;

public class MatchMaking : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake becomes the singleton; any later instance removes itself in
    /// Awake.
    /// </summary>
    private static MatchMaking _main = null;

    /// <summary>
    /// Replaced in Awake by a freshly added view, so any value set in the inspector is overwritten.
    /// </summary>
    [SerializeField]
    private PhotonView photonView;
    /// <summary>
    /// While false, RegisterPlayer returns before touching PhotonNetwork.AuthValues.
    /// </summary>
    private static bool hasAuthSystem = false;
    public enum RandomSearch { AUTO, MANUAL }
    /// <summary>
    /// Defaults to AUTO, the first enum value; JoinRoom uses it to choose between Photon's random
    /// join and a scan of the lobby room list.
    /// </summary>
    private RandomSearch randomSearch;

    /// <summary>
    /// The "m" key holds Game.Mode as a room property and is also listed as lobby-visible, so both
    /// random-join filters and the list scan can match rooms by mode.
    /// </summary>
    private static string[] LobbyProperties = new string[]
    {
        "m"   //MODE
    };

    public enum RoomTask { CREATE, JOIN }

    /// <summary>
    /// Set by OnReachedMaxCCU, read by OnDisconnectedFromPhoton and cleared when the restart
    /// coroutine begins.
    /// </summary>
    private bool reachedMaxCCU;
    /// <summary>
    /// Handle to the pending restart, kept so StopGame or a newer restart can stop it.
    /// </summary>
    Coroutine coroutineRestart;

    public static MatchMaking main
    {
        get
        {
            return _main;
        }
    }

    void Awake()
    {
        // Unity's bool conversion treats a destroyed instance as missing, so a replacement can
        // take over.
        if (!_main)
        {
            _main = this;
        }
        else
        {
            // Destroys only this component, not its GameObject; the return keeps a second
            // PhotonView from being added.
            Destroy(this);
            return;
        }

        photonView = gameObject.AddComponent<PhotonView>();
        // Each client adds its view with the same fixed id, which lets the StartMatch RPC reach
        // this component on every client.
        photonView.viewID = 1;
    }

    private static string GameVersion
    {
        get
        {
            // Photon matches only clients with the same version string, so other app ids, other
            // versions and debug builds never share rooms with this build.
            return Application.identifier + Application.version + (Debug.isDebugBuild ? "debug" : string.Empty);
        }
    }

    public static void StartGame()
    {
        // Each client picks its own arena, but in online play the host's pick wins because
        // StartMatch receives it through the RPC.
        Game.Settings.ArenaID = CONTENT.ARENAS[Random.Range(0, CONTENT.ARENAS.Count)];

        switch (Game.Settings.Server)
        {
            case ServerMode.OFFLAIN:
                // Offline play calls StartMatch directly, with no RPC and no connection.
                main.StartMatch(Game.Settings.ArenaID);
                break;

            case ServerMode.RANDOM:
                // The online modes only connect here; JoinRoom reads the mode again once the room
                // list arrives.
                ConnectToPhoton();
                break;

            case ServerMode.CUSTOM_CREATE:
                ConnectToPhoton();
                break;

            case ServerMode.CUSTOM_SEARCH:
                ConnectToPhoton();
                break;
        }
    }

    public static void StopGame()
    {
        // A restart still waiting after a CCU refusal is cancelled too.
        if (main && main.coroutineRestart != null)
        {
            main.StopCoroutine(main.coroutineRestart);
        }

        // Disconnecting raises OnDisconnectedFromPhoton, which returns to the menu unless a CCU
        // restart is armed.
        if (PhotonNetwork.connected && Game.IsOnline)
        {
            PhotonNetwork.Disconnect();
        }
    }

    private static void ConnectToPhoton()
    {
        Debug.Log("1.CONNECT TO PHOTON");

        RegisterPlayer();

        // With no region chosen, Photon picks the best region itself; otherwise the chosen region
        // is used.
        if (Game.Settings.CloudRegion == CloudRegionCode.none)
            PhotonNetwork.ConnectToBestCloudServer(GameVersion);
        else
            PhotonNetwork.ConnectToRegion(Game.Settings.CloudRegion, GameVersion);
    }

    private static void RegisterPlayer()
    {
        Debug.Log("1.1.REGISTER PLAYER");

        if (!hasAuthSystem)
            return;

        PhotonNetwork.AuthValues = new AuthenticationValues { UserId = "AUTH_ID" };
        PhotonNetwork.AuthValues.AddAuthParameter("NickName", PhotonNetwork.playerName);
    }


    #region LOBBY
    /// <summary>
    /// Приєднання до головного лоббі.
    /// </summary>
    private static void JoinLobby()
    {
        Debug.Log("2.JOIN LOBBY");
        // Set before joining the lobby so the name is already on the player when a room is joined.
        PhotonNetwork.player.NickName = Statistics.NickNameGet();
        PhotonNetwork.JoinLobby();
    }
    #endregion

    #region ROOM
    /// <summary>
    /// Пошук кімнати.
    /// </summary>
    private static void JoinRoom()
    {
        Debug.Log("3.JOIN ROOM");

        // Runs on every room list update; results are only logged in OnUpdatedFriendList.
        UpdateFriendsInfo();

        // Room list updates can keep arriving, and this check stops them from starting another
        // join once a room is reached.
        if (!PhotonNetwork.inRoom)
        {
            switch (Game.Settings.Server)
            {
                case ServerMode.RANDOM:
                    if (main.randomSearch == RandomSearch.AUTO)
                    {
                        JoinOrCraeteRandomRoom(RoomTask.JOIN);
                    }
                    else if (main.randomSearch == RandomSearch.MANUAL)
                    {
                        JoinOrCreateRoom();
                    }
                    break;

                // The custom modes start no join or create here.
                case ServerMode.CUSTOM_CREATE:
                    break;

                case ServerMode.CUSTOM_SEARCH:
                    break;
            }
        }
    }

    /// <summary>
    /// Оновити інформацію про друзів.
    /// </summary>
    private static void UpdateFriendsInfo()
    {
        Debug.Log("3.0.1.UPDATE FRIENDS INFO");

        string[] friendsToFind = new string[] { "userid" };
        PhotonNetwork.FindFriends(friendsToFind);
    }

    /// <summary>
    /// Приєднатись або створити випадкову кімнату.
    /// </summary>
    /// <param name="task">Задача для розподілу задачі.</param>
    private static void JoinOrCraeteRandomRoom(RoomTask task)
    {
        Debug.Log("3.1.CONNECT OR CREATE RANDOM ROOM");

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable
        {
            { LobbyProperties[0], (int)Game.Mode }
        };

        switch (task)
        {
            case RoomTask.JOIN:
                Debug.Log("3.1.1.JOIN TO RANDOM ROOM");
                // If no open room has the same mode and player count, Photon calls
                // OnPhotonRandomJoinFailed, which creates one instead.
                PhotonNetwork.JoinRandomRoom(props, System.Convert.ToByte(Game.Settings.MaxPlayers));
                break;

            case RoomTask.CREATE:

                Debug.Log("3.1.2.CREATE RANDOM ROOM");
                // A null name lets the server name the room; listing LobbyProperties lets later
                // random joins filter it by mode.
                CreateRoom(null, Game.Settings.MaxPlayers, LobbyProperties, props);

                break;
        }
    }

    /// <summary>
    /// Приєднатись або створити кімнату.
    /// </summary>
    private static void JoinOrCreateRoom()
    {
        Debug.Log("3.2.CONNECT OR CREATE ROOM");

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable
        {
            { LobbyProperties[0], (int)Game.Mode }
        };

        // Scans the room list cached from the lobby, taking the first match in list order.
        foreach (RoomInfo info in PhotonNetwork.GetRoomList())
        {
            // A room matches when open, in the same mode, with the same size and not full; with
            // MaxPlayers 4, a room holding 3 qualifies and one holding 4 does not.
            if (info.IsOpen && (GameMode)info.CustomProperties[LobbyProperties[0]] == (GameMode)props[LobbyProperties[0]] && info.MaxPlayers == System.Convert.ToByte(Game.Settings.MaxPlayers) && info.PlayerCount < info.MaxPlayers)
            {
                JoinRoom(info.Name);
                return;
            }
        }

        // Reached only when no listed room matched.
        CreateRoom(null, Game.Settings.MaxPlayers, LobbyProperties, props);
    }

    /// <summary>
    /// Створити кімнату.
    /// </summary>
    /// <param name="name">Ім'я кімнати.</param>
    /// <param name="count">Максимальна кількість гравців у кімнаті.</param>
    /// <param name="lobbyProps">Пошукові тази для лобі.</param>
    /// <param name="props">Властивості кімнати.</param>
    /// <param name="isPrivat">TRUE - закрита для пошуку.</param>
    private static void CreateRoom(string name, int count, string[] lobbyProps = null, ExitGames.Client.Photon.Hashtable props = null, bool isPrivat = false)
    {
        Debug.Log("-.CREATE ROOM");

        // Hiding a private room removes it from lobby lists; keeping the cache means a leaving
        // player's cached events stay in the room.
        RoomOptions options = new RoomOptions
        {
            MaxPlayers = System.Convert.ToByte(count),
            PublishUserId = true,
            IsVisible = !isPrivat,
            CleanupCacheOnLeave = false,
            CustomRoomPropertiesForLobby = lobbyProps,
            CustomRoomProperties = props
        };

        PhotonNetwork.CreateRoom(name, options, TypedLobby.Default);
    }

    /// <summary>
    /// Приєднатись до кімнати.
    /// </summary>
    /// <param name="RoomName">Назва кімнати до якої потрібно приєднатись</param>
    /// <param name="expectedUsers">Приєднатись з бронюванням.</param>
    private static void JoinRoom(string RoomName, string[] expectedUsers = null)
    {
        Debug.Log("-.JOIN ROOM");
        // Names in expectedUsers reserve slots in the room for those users.
        PhotonNetwork.JoinRoom(RoomName, expectedUsers);
    }

    public void CheckPlayers()
    {
        // Once the online game scene is running, player changes no longer update the waiting UI or
        // start a match.
        if (Game.SceneState == Game.SCENE_STATE.GAME && Game.IsOnline)
        {
            return;
        }

        Debug.Log("4.CHECK PLAYERS. Players " + PhotonNetwork.playerList.Length + "/" + PhotonNetwork.room.MaxPlayers + " in " + PhotonNetwork.room.Name);
        UI_CORE.PlayersSet(PhotonNetwork.playerList.Length, PhotonNetwork.room.MaxPlayers, PhotonNetwork.room.MaxPlayers);

        // Only the master client starts, and only at exact capacity: in a room of 2, the second
        // arrival makes 2 == 2 and the match begins.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length == PhotonNetwork.room.MaxPlayers)
        {
            StartMatchByHost();
        }
    }

    private void StartMatchByHost()
    {
        Debug.Log("4.1.MATCH STARTED BY HOST");

        // Closing first makes the room fail the IsOpen check in the list scan and keeps it out of
        // random joins.
        PhotonNetwork.room.IsOpen = false;

        // PhotonTargets.All includes the host, so it loads through the same StartMatch path with
        // its own arena id.
        photonView.RPC("StartMatch", PhotonTargets.All, Game.Settings.ArenaID);
    }

    [PunRPC]
    private void StartMatch(string arenaID)
    {
        Debug.Log("4.2.MATCH STARTED BY HOST");

        Game.ParallelMode = false;

        // In this case the match is dropped and the client disconnects instead of loading.
        if (DelegatesMenu.fakeStartMenu)
        {
            PhotonNetwork.Disconnect();
            return;
        }

        Game.Settings.ArenaID = arenaID;

        UI_CORE.PlayersSet(Game.Settings.MaxPlayers, Game.Settings.MaxPlayers, Game.Settings.MaxPlayers);
        // Offline all three counts equal MaxPlayers; online, a full 4-player room passes 1, 4 and
        // 4.
        LOADING.SetPlayersLoaded(Game.Settings.Server == ServerMode.OFFLAIN ? Game.Settings.MaxPlayers : 1, Game.Settings.Server == ServerMode.OFFLAIN ? Game.Settings.MaxPlayers : PhotonNetwork.playerList.Length, Game.Settings.Server == ServerMode.OFFLAIN ? Game.Settings.MaxPlayers : PhotonNetwork.room.MaxPlayers);

        switch (Game.Settings.Server)
        {
            case ServerMode.OFFLAIN:
                LOADING.LoadScene("Game");
                break;

            default:
                Game.ParallelMode = false;
                // PhotonNetwork.LoadLevelAsync loads the scene through Photon's level loading, and
                // the returned operation is passed to LOADING.
                LOADING.LoadAsyncOperation(PhotonNetwork.LoadLevelAsync("Game"));
                AnalyticsAssistant.LogEvent("match", "find_time", UI_CORE.GetTime());
                break;
        }

        UI_CORE.TimerClear();
        UI_CORE.PlayersClear();
    }
    #endregion

    #region CALLBACKS
    private void OnConnectedToPhoton()
    {
        Debug.Log("C.ON CONNECTED TO PHOTON");
    }

    private void OnFailedToConnectToPhoton()
    {
        Debug.Log("C.ON FAILED TO CONNECT TO PHOTON");

        // The error message shows only when OnlineStatus.IsConnected is true.
        if (OnlineStatus.IsConnected)
        {
            MESSAGE.Show(new MESSAGE.MessageContainer
            {
                textMessage = "Failed to connect to server.\nCheck your internet connection."
            });
        }
    }

    private void OnDisconnectedFromPhoton()
    {
        // A CCU refusal ends in a disconnect; here it becomes a delayed retry rather than a return
        // to the menu.
        if (reachedMaxCCU)
        {
            RestartDelayed();
            return;
        }

        if (CORE.InMenu)
        {
            UI_MENU.main.RunGame(false);
        }

        Debug.Log("C.ON DISCONNECTED FROM PHOTON");
    }

    private void OnConnectedToMaster()
    {
        Debug.Log("C.ON CONNECTED TO MASTER");
        // Joining the lobby brings a room list update, whose handler starts the room search.
        JoinLobby();
    }

    /// <summary>
    /// Only sets the flag for MaxCcuReached responses; the retry itself waits for the disconnect
    /// that follows.
    /// </summary>
    public static void OnReachedMaxCCU(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        if (!main)
        {
            return;
        }

        if (operationResponse.ReturnCode != ErrorCode.MaxCcuReached)
        {
            return;
        }

        Debug.LogError(string.Format("Authentication failed: '{0}' Code: {1}", operationResponse.DebugMessage, operationResponse.ReturnCode));

        AnalyticsAssistant.LogEvent("ReachedMaxCCU");
        main.reachedMaxCCU = true;
    }

    IEnumerator RestartNumerator(UnityEngine.Events.UnityAction call, float delay)
    {
        // Cleared at once, so only a new refusal arms another restart.
        reachedMaxCCU = false;
        // Realtime waiting still counts down when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(delay);
        call();
    }

    void RestartDelayed()
    {
        // Keeps at most one restart pending.
        if (coroutineRestart != null)
        {
            StopCoroutine(coroutineRestart);
        }

        coroutineRestart = StartCoroutine(RestartNumerator(StartGame, 5f));
    }

    private void OnJoinedLobby()
    {
        Debug.Log("L.ON JOINED LOBBY");
    }

    private void OnReceivedRoomListUpdate()
    {
        Debug.Log("L.ON RECEIVED ROOM LIST UPDATE");
        JoinRoom();
    }

    private void OnCreatedRoom()
    {
        Debug.Log("R.ON CREATED ROOM");
        CheckPlayers();
    }

    /// <summary>
    /// A failed create is only logged; no retry follows.
    /// </summary>
    private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("R.ON PHOTON CREATE ROOM FAILED");
    }

    private void OnJoinedRoom()
    {
        Debug.Log("R.ON JOINED ROOM");
        CheckPlayers();
    }

    private void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        switch (Game.Settings.Server)
        {
            case ServerMode.RANDOM:
                // In MANUAL mode a failed join rescans the list, which falls back to creating a
                // room.
                if (main.randomSearch == RandomSearch.MANUAL)
                {
                    JoinOrCreateRoom();
                }
                break;

            case ServerMode.CUSTOM_CREATE:
                break;

            case ServerMode.CUSTOM_SEARCH:
                break;
        }

        string msg = string.Empty;
        // PUN passes the error code at index 0 and the message at index 1.
        int errorCode = System.Convert.ToInt32(codeAndMsg[0]);
        switch (errorCode)
        {
            case ErrorCode.GameDoesNotExist:
                msg = "Room does not exist.";
                break;

            default:
                msg = codeAndMsg[1].ToString();
                break;
        }
        Debug.Log("R.ON PHOTON JOIN ROOM FAILED. Error " + errorCode + ": " + msg);
    }

    private void OnPhotonRandomJoinFailed()
    {
        Debug.Log("R.ON PHOTON RANDOM JOIN FAILED");
        // Creates a room with the same mode property, so later random joins can find it.
        JoinOrCraeteRandomRoom(RoomTask.CREATE);
    }

    public void OnUpdatedFriendList()
    {
        Debug.Log("R.ON UPDATED FRIENDS LIST");

        foreach (FriendInfo info in PhotonNetwork.Friends)
        {
            Debug.Log("Friend info" + "\nname: " + info.UserId + "\nnetwork status: " + (info.IsOnline ? "online" : "offline") + "\ngame status: " + (info.IsInRoom ? "In Game" : "In Menu") + "\nroom name:" + info.Room);
        }
    }

    /// <summary>
    /// Any change in player count reruns the full-room check and refreshes the player counter.
    /// </summary>
    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("R.ON PHOTON PLAYER CONNECTED");
        CheckPlayers();
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("R.ON PHOTON PLAYER DISCONNECTED");
        CheckPlayers();
    }
    #endregion
}
