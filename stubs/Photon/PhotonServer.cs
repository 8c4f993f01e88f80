// Stand-in for the Photon Cloud game server behind PUN 1: in-process rooms, lobby, remote players and callback delivery.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Runs the game server in process. Client operations and the host-side methods queue their effects
/// through Later, and PhotonHandler's Update drains the queue through Pump. Pump swaps two lists,
/// so an action runs at the second Pump after it is queued, and a nested Later, as in Connect, adds
/// two more. The state field gates every client operation. Each queued client operation except
/// FindFriends checks state again, so a Disconnect or DropConnection made in between makes it do
/// nothing.
/// </summary>
public class PhotonHandler : UnityEngine.MonoBehaviour {
    void Update() { PhotonServer.Pump(); PhotonServer.SerializeTick(); }
}

public static class PhotonServer {
    internal enum Net { Disconnected, Connecting, Authenticating, Master, Lobby, Room, Disconnecting }
    internal const int MaxViewIds = 1000;

    internal static Net state;
    internal static PhotonPlayer Local = new PhotonPlayer(true, -1, "");
    internal static RoomData current;
    internal static Room localRoom;
    internal static RoomInfo[] roomList = new RoomInfo[0];
    static readonly List<RoomData> rooms = new List<RoomData>();
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly Dictionary<int, object[]> serialized = new Dictionary<int, object[]>(), remoteSent = new Dictionary<int, object[]>();
    static List<Action> incoming = new List<Action>(), ready = new List<Action>();
    static PhotonHandler handler;
    static int refuseConnects, nextSubId;
    static bool listPending;
    static float nextSerialize;

    public static bool Reachable = true;
    public static string State { get { return state.ToString(); } }

    #region Server-side API (host and tests)
    public static void Reset() {
        rooms.Clear(); serialized.Clear(); remoteSent.Clear(); incoming.Clear(); ready.Clear();
        state = Net.Disconnected; current = null; localRoom = null; roomList = new RoomInfo[0];
        Local = new PhotonPlayer(true, -1, "");
        refuseConnects = nextSubId = 0; listPending = false; nextSerialize = 0; Reachable = true;
        PhotonNetwork.Friends = null; PhotonNetwork.AuthValues = null; PhotonNetwork.sendRate = 20; PhotonNetwork.sendRateOnSerialize = 10;
    }

    public static void RefuseNextConnect() { refuseConnects++; }

    public static void DropConnection() {
        if (state == Net.Disconnected) return;
        LeaveCurrent();
        state = Net.Disconnected;
        // Only OnDisconnectedFromPhoton is raised here, while PUN 1 reports a lost connection with
        // OnConnectionFail before it.
        Later(() => Call("OnDisconnectedFromPhoton"));
    }

    public static Room AddRoom(string name, int maxPlayers, Hashtable props, params string[] nickNames) {
        if (rooms.Any(r => r.Name == name)) { Debug.LogError("PhotonServer: room '" + name + "' exists."); return null; }
        var d = new RoomData { Name = name ?? Guid.NewGuid().ToString(), MaxPlayers = maxPlayers, Props = props ?? new Hashtable() };
        d.LobbyProps = d.Props.Keys.OfType<string>().ToArray();
        foreach (var n in nickNames.Length > 0 ? nickNames : new[] { "Player" }) d.Players.Add(Remote(d, n));
        d.MasterId = d.Players[0].ID;
        rooms.Add(d);
        RoomsChanged();
        return new Room(d);
    }

    public static void RemoveRoom(string name) {
        var d = rooms.FirstOrDefault(r => r.Name == name);
        if (d == null || d == current) return;
        rooms.Remove(d);
        RoomsChanged();
    }

    public static Room GetRoom(string name) {
        var d = rooms.FirstOrDefault(r => r.Name == name);
        return d == null ? null : d == current ? localRoom : new Room(d);
    }

    public static PhotonPlayer JoinRemotePlayer(string nickName, string roomName = null) {
        var d = roomName == null ? current : rooms.FirstOrDefault(r => r.Name == roomName);
        if (d == null) { Debug.LogError("PhotonServer: no room to join" + (roomName == null ? " (local client is not in a room)." : " named '" + roomName + "'.")); return null; }
        var p = Remote(d, nickName);
        Later(() => {
            if (!rooms.Contains(d)) { Debug.LogWarning("PhotonServer: " + p + " could not join: room is gone."); return; }
            if (!d.IsOpen || d.Players.Count >= d.MaxPlayers) { Debug.LogWarning("PhotonServer: " + p + " could not join: room " + (d.IsOpen ? "full." : "closed.")); return; }
            p.room = d;
            d.Players.Add(p);
            RoomsChanged();
            if (d == current) Call("OnPhotonPlayerConnected", p);
        });
        return p;
    }

    public static void LeaveRemotePlayer(PhotonPlayer player) {
        if (player == null || player.IsLocal) return;
        Later(() => {
            var d = player.room;
            if (d == null || !d.Players.Remove(player)) return;
            player.room = null;
            bool wasMaster = d.MasterId == player.ID;
            if (d.Players.Count == 0) rooms.Remove(d);
            else if (wasMaster) d.MasterId = d.Players.Min(x => x.ID);
            RoomsChanged();
            if (d != current) return;
            if (d.CleanupCacheOnLeave)
                foreach (var v in views.Values.ToList()) if (v && v.ownerId == player.ID) UnityEngine.Object.Destroy(v.gameObject);
            if (wasMaster) Call("OnMasterClientSwitched", d.Players.First(x => x.ID == d.MasterId));
            Call("OnPhotonPlayerDisconnected", player);
        });
    }

    public static void LeaveRemotePlayer(string nickName) {
        var p = (current != null ? current.Players : new List<PhotonPlayer>()).Concat(rooms.SelectMany(r => r.Players)).FirstOrDefault(x => !x.IsLocal && x.NickName == nickName);
        if (p == null) Debug.LogWarning("PhotonServer: no remote player '" + nickName + "'.");
        else LeaveRemotePlayer(p);
    }

    public static void RemoteRPC(PhotonPlayer sender, int viewID, string method, params object[] args) {
        Later(() => {
            PhotonView v;
            if (current == null || sender == null || sender.room != current) { Debug.LogWarning("PhotonServer: RPC " + method + " dropped: sender is not in the local room."); return; }
            if (!views.TryGetValue(viewID, out v) || !v) { Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist!"); return; }
            ExecuteRpc(v, method, args ?? new object[0], sender);
        });
    }

    public static GameObject RemoteInstantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null) {
        if (current == null || owner == null || owner.room != current) { Debug.LogError("PhotonServer: RemoteInstantiate needs an owner in the local room."); return null; }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("PhotonServer: no prefab '" + prefabName + "' in Resources."); return null; }
        var go = Spawn(prefab, position, rotation, owner, data);
        foreach (var v in go.GetComponentsInChildren<PhotonView>(true)) RemoteMove(v.viewID, v.transform.position);
        return go;
    }

    /// <summary>The remote owner's view sends these values now and at every send tick after (until new ones).</summary>
    public static void RemoteSerialize(int viewID, params object[] values) {
        PhotonView v;
        if (!views.TryGetValue(viewID, out v) || !v) { Debug.LogWarning("PhotonServer: no PhotonView " + viewID + " to receive serialized data."); return; }
        remoteSent[viewID] = values;
        Serialize(v, new PhotonStream(false, values));
    }

    /// <summary>The remote owner's copy of the object moves to position (turned as here) and sends what its scripts write there.</summary>
    public static void RemoteMove(int viewID, Vector3 position) {
        PhotonView v;
        if (!views.TryGetValue(viewID, out v) || !v || v.isMine) { Debug.LogWarning("PhotonServer: no remote PhotonView " + viewID + " to move."); return; }
        var here = v.transform.position;
        var s = new PhotonStream(true, null);
        v.transform.position = position;
        Serialize(v, s);
        v.transform.position = here;
        if (s.ToArray().Length > 0) RemoteSerialize(viewID, s.ToArray());
    }

    public static object[] LastSerialized(int viewID) { object[] d; return serialized.TryGetValue(viewID, out d) ? d : null; }
    #endregion

    #region Delivery
    static void Later(Action a) {
        if (!handler) {
            var go = new GameObject("PhotonMono");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        incoming.Add(a);
    }

    internal static void Pump() {
        var run = ready;
        ready = incoming;
        incoming = new List<Action>();
        foreach (var a in run) {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    static void Call(string method, params object[] args) { Runtime.Broadcast(method, args); }
    static void CallWithArray(string method, short code, string message) { Call(method, (object)new object[] { code, message }); }

    static void DeliverAuthResponse(OperationResponse response) {
        // PUN 1 signals a full application with the OnPhotonMaxCccuReached message. This instead
        // calls any static OnReachedMaxCCU(OperationResponse) declared on a behaviour type present
        // in the scene.
        var types = UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>().Select(b => b.GetType()).Distinct();
        foreach (var t in types) {
            var m = t.GetMethod("OnReachedMaxCCU", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(OperationResponse) }, null);
            if (m == null) continue;
            try { m.Invoke(null, new object[] { response }); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    internal static void PlayerPropertiesChanged(PhotonPlayer p, Hashtable props) {
        if (p.room == null || p.room != current) return;
        var copy = new Hashtable();
        foreach (var kv in props) copy[kv.Key] = kv.Value;
        Later(() => { if (p.room == current) Call("OnPhotonPlayerPropertiesChanged", (object)new object[] { p, copy }); });
    }

    internal static void RoomsChanged() {
        if (state != Net.Lobby || listPending) return;
        listPending = true;
        Later(() => {
            listPending = false;
            if (state != Net.Lobby) return;
            roomList = rooms.Where(r => r.IsVisible).Select(r => new RoomInfo(r.LobbySnapshot())).ToArray();
            Call("OnReceivedRoomListUpdate");
        });
    }
    #endregion

    #region Client operations
    static bool OnMaster { get { return state == Net.Master || state == Net.Lobby; } }
    static bool NotOnMaster(string op) {
        if (OnMaster) return false;
        Debug.LogWarning(op + " failed. Client is not on the Master Server or not yet ready to call operations (state: " + state + ").");
        return true;
    }

    internal static bool Connect(string gameVersion) {
        if (state != Net.Disconnected) { Debug.LogWarning("Connect() failed: the client is already connected or connecting (state: " + state + ")."); return false; }
        state = Net.Connecting;
        var auth = PhotonNetwork.AuthValues;
        Local.UserId = auth != null && !string.IsNullOrEmpty(auth.UserId) ? auth.UserId : Local.UserId ?? Guid.NewGuid().ToString();
        Later(() => {
            if (state != Net.Connecting) return;
            if (!Reachable) { state = Net.Disconnected; Call("OnFailedToConnectToPhoton"); Call("OnDisconnectedFromPhoton"); return; }
            state = Net.Authenticating;
            Call("OnConnectedToPhoton");
            Later(() => {
                if (state != Net.Authenticating) return;
                if (refuseConnects > 0) {
                    refuseConnects--;
                    state = Net.Disconnected;
                    DeliverAuthResponse(new OperationResponse { OperationCode = 230, ReturnCode = ErrorCode.MaxCcuReached, DebugMessage = "Max concurrent users reached for this application." });
                    Call("OnDisconnectedFromPhoton");
                    return;
                }
                // PUN 1's autoJoinLobby setting has no counterpart here, so a successful connect
                // always stops on the master server with OnConnectedToMaster.
                state = Net.Master;
                Call("OnConnectedToMaster");
            });
        });
        return true;
    }

    internal static void Disconnect() {
        if (state == Net.Disconnected || state == Net.Disconnecting) return;
        LeaveCurrent();
        state = Net.Disconnecting;
        Later(() => {
            if (state != Net.Disconnecting) return;
            state = Net.Disconnected;
            Call("OnDisconnectedFromPhoton");
        });
    }

    internal static bool JoinLobby() {
        if (state != Net.Master) { Debug.LogWarning("JoinLobby() failed (state: " + state + ")."); return false; }
        Later(() => {
            if (state != Net.Master) return;
            state = Net.Lobby;
            Call("OnJoinedLobby");
            RoomsChanged();
        });
        return true;
    }

    internal static bool FindFriends(string[] ids) {
        if (NotOnMaster("FindFriends")) return false;
        Later(() => {
            PhotonNetwork.Friends = (ids ?? new string[0]).Select(id => {
                var d = rooms.FirstOrDefault(r => r.Players.Any(p => !p.IsLocal && p.UserId == id));
                return new FriendInfo { UserId = id, IsOnline = d != null, Room = d != null ? d.Name : "" };
            }).ToList();
            Call("OnUpdatedFriendList");
        });
        return true;
    }

    internal static bool JoinRandom(Hashtable expected, byte maxPlayers) {
        if (NotOnMaster("JoinRandomRoom")) return false;
        Later(() => {
            if (NotOnMaster("JoinRandomRoom")) return;
            var d = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && r.Players.Count < r.MaxPlayers
                && (maxPlayers == 0 || r.MaxPlayers == maxPlayers)
                && (expected == null || expected.All(kv => r.LobbyProps != null && r.LobbyProps.Contains(kv.Key as string) && Equals(r.Props[kv.Key], kv.Value))));
            if (d == null) CallWithArray("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found");
            else Enter(d, false);
        });
        return true;
    }

    internal static bool Create(string name, RoomOptions o) {
        if (NotOnMaster("CreateRoom")) return false;
        Later(() => {
            if (NotOnMaster("CreateRoom")) return;
            var n = name ?? Guid.NewGuid().ToString();
            if (rooms.Any(r => r.Name == n)) { CallWithArray("OnPhotonCreateRoomFailed", ErrorCode.GameIdAlreadyExists, "A game with the specified id already exist."); return; }
            var d = new RoomData {
                Name = n, MaxPlayers = o.MaxPlayers, IsVisible = o.IsVisible, CleanupCacheOnLeave = o.CleanupCacheOnLeave,
                LobbyProps = o.CustomRoomPropertiesForLobby ?? new string[0]
            };
            if (o.CustomRoomProperties != null) foreach (var kv in o.CustomRoomProperties) d.Props[kv.Key] = kv.Value;
            rooms.Add(d);
            Enter(d, true);
        });
        return true;
    }

    internal static bool Join(string name) {
        if (NotOnMaster("JoinRoom")) return false;
        Later(() => {
            if (NotOnMaster("JoinRoom")) return;
            var d = rooms.FirstOrDefault(r => r.Name == name);
            if (d == null) CallWithArray("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game does not exist");
            else if (!d.IsOpen) CallWithArray("OnPhotonJoinRoomFailed", ErrorCode.GameClosed, "Game closed");
            else if (d.MaxPlayers > 0 && d.Players.Count >= d.MaxPlayers) CallWithArray("OnPhotonJoinRoomFailed", ErrorCode.GameFull, "Game full");
            else Enter(d, false);
        });
        return true;
    }

    static void Enter(RoomData d, bool created) {
        Local.ID = d.NextActor++;
        Local.room = d;
        d.Players.Add(Local);
        if (d.Players.Count == 1) d.MasterId = Local.ID;
        current = d;
        localRoom = new Room(d);
        state = Net.Room;
        if (created) Call("OnCreatedRoom");
        Call("OnJoinedRoom");
    }

    static void LeaveCurrent() {
        if (current == null) return;
        var d = current;
        d.Players.Remove(Local);
        if (d.Players.Count == 0) rooms.Remove(d);
        else if (d.MasterId == Local.ID) d.MasterId = d.Players.Min(x => x.ID);
        current = null; localRoom = null; Local.room = null; Local.ID = -1;
        if (state == Net.Room) state = Net.Master;
    }

    static PhotonPlayer Remote(RoomData d, string nickName) {
        return new PhotonPlayer(false, d.NextActor++, nickName) { UserId = nickName, room = d };
    }
    #endregion

    #region Views, RPC, instantiation, serialization
    internal static void Register(PhotonView v) { if (v.viewID != 0) views[v.viewID] = v; }
    internal static void Unregister(PhotonView v) {
        PhotonView old;
        if (views.TryGetValue(v.viewID, out old) && ReferenceEquals(old, v)) views.Remove(v.viewID);
    }

    internal static void SendRpc(PhotonView v, string method, PhotonTargets target, object[] args) {
        if (state != Net.Room) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + method + "\" is not executed."); return; }
        // Only the local part of an RPC runs. Others, OthersBuffered and the remote share of All
        // reach no other client, buffered calls are not stored for players who join later, and
        // MasterClient does nothing when the local client is not master. PUN sends all of these
        // through the server.
        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && Local.IsMasterClient);
        if (local) ExecuteRpc(v, method, args, Local);
    }

    static void ExecuteRpc(PhotonView v, string method, object[] args, PhotonPlayer sender) {
        var info = new PhotonMessageInfo(sender, v);
        bool found = false;
        foreach (var mb in v.GetComponents<UnityEngine.MonoBehaviour>()) {
            for (var t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name != method || !m.IsDefined(typeof(PunRPC), true)) continue;
                    var ps = m.GetParameters();
                    object[] a = ps.Length == args.Length ? args
                        : ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) ? args.Concat(new object[] { info }).ToArray() : null;
                    if (a == null) continue;
                    found = true;
                    try { m.Invoke(mb, a); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
        }
        if (!found) Debug.LogError("PhotonView with ID " + v.viewID + " has no method \"" + method + "\" marked with the [PunRPC] attribute that takes " + args.Length + " argument(s).");
    }

    internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, PhotonPlayer owner, object[] data) {
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        var vs = go.GetComponentsInChildren<PhotonView>(true);
        foreach (var v in vs) {
            nextSubId = nextSubId % (MaxViewIds - 1) + 1;
            v.viewID = owner.ID * MaxViewIds + nextSubId;
            v.instantiationData = data;
        }
        Runtime.Send(go, "OnPhotonInstantiate", new PhotonMessageInfo(owner, vs.FirstOrDefault()));
        return go;
    }

    static void Serialize(PhotonView v, PhotonStream s) {
        var info = new PhotonMessageInfo(v.owner, v);
        // Every enabled behaviour on the view's GameObject is called, not just the components the
        // view observes as in PUN.
        foreach (var mb in v.GetComponents<UnityEngine.MonoBehaviour>()) if (mb.enabled && !(mb is PhotonView)) Runtime.Call(mb, "OnPhotonSerializeView", s, info);
    }

    internal static void SerializeTick() {
        if (current == null || current.Players.Count < 2 || Time.realtimeSinceStartup < nextSerialize) return;
        nextSerialize = Time.realtimeSinceStartup + 1f / Math.Max(1, PhotonNetwork.sendRateOnSerialize);
        foreach (var v in views.Values.ToList()) {
            if (!v || !v.gameObject.activeInHierarchy || !v.isMine) continue;
            var s = new PhotonStream(true, null);
            Serialize(v, s);
            // Data written by local views is kept for LastSerialized instead of being sent
            // anywhere.
            if (s.ToArray().Length > 0) serialized[v.viewID] = s.ToArray();
        }
        PhotonView r;
        foreach (var kv in remoteSent.ToList()) if (views.TryGetValue(kv.Key, out r) && r && !r.isMine) Serialize(r, new PhotonStream(false, kv.Value));
    }
    #endregion
}
