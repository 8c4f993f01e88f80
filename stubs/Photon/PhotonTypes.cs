// Stand-in for Photon PUN 1 data types (ExitGames Hashtable, OperationResponse, ErrorCode, rooms, players, RPC/stream types).
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon {
    /// <summary>
    /// Plain data that the server simulation reads and writes directly. Room and RoomInfo wrap a
    /// shared RoomData, so a Room handed out earlier sees later changes. The lobby's RoomInfo list
    /// is instead built from LobbySnapshot copies taken when the list refreshes.
    /// </summary>
    public class Hashtable : Dictionary<object, object> {
        public new object this[object key] {
            get { object v; return key != null && TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }

    public class OperationResponse {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
    }
}

public class ErrorCode {
    public const int MaxCcuReached = 32757;
    public const int GameDoesNotExist = 32758;
    public const int NoRandomMatchFound = 32760;
    public const int GameClosed = 32764;
    public const int GameFull = 32765;
    public const int GameIdAlreadyExists = 32766;
}

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4 }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class AuthenticationValues {
    public string UserId { get; set; }
    public string AuthGetParameters { get; set; }
    public void AddAuthParameter(string key, string value) {
        var p = Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value ?? "");
        AuthGetParameters = string.IsNullOrEmpty(AuthGetParameters) ? p : AuthGetParameters + "&" + p;
    }
}

public class TypedLobby {
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions {
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool PublishUserId;
    public bool CleanupCacheOnLeave = true;
    public string[] CustomRoomPropertiesForLobby;
    public Hashtable CustomRoomProperties;
}

public class FriendInfo {
    public string UserId { get; internal set; }
    public bool IsOnline { get; internal set; }
    public string Room { get; internal set; }
    public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

public class PhotonPlayer {
    internal RoomData room;
    public PhotonPlayer(bool isLocal, int id, string nickName) { IsLocal = isLocal; ID = id; NickName = nickName; }
    public int ID { get; internal set; }
    public bool IsLocal { get; private set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }
    public bool IsMasterClient { get { return room != null && room.MasterId == ID; } }
    public Hashtable CustomProperties { get; private set; } = new Hashtable();
    /// <summary>
    /// Keys of any type are stored, whereas PUN 1 keeps only string keys in custom properties.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet) {
        if (propertiesToSet == null) return;
        foreach (var kv in propertiesToSet) {
            if (kv.Value == null) CustomProperties.Remove(kv.Key);
            else CustomProperties[kv.Key] = kv.Value;
        }
        PhotonServer.PlayerPropertiesChanged(this, propertiesToSet);
    }
    public override string ToString() { return "#" + ID.ToString("00") + " '" + NickName + "'"; }
}

internal class RoomData {
    public string Name;
    public int MaxPlayers;
    public bool IsOpen = true, IsVisible = true, CleanupCacheOnLeave = true;
    public Hashtable Props = new Hashtable();
    public string[] LobbyProps;
    public readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    public int MasterId, NextActor = 1;

    public RoomData LobbySnapshot() {
        var s = new RoomData { Name = Name, MaxPlayers = MaxPlayers, IsOpen = IsOpen, IsVisible = IsVisible };
        foreach (var kv in Props) if (LobbyProps != null && LobbyProps.Contains(kv.Key as string)) s.Props[kv.Key] = kv.Value;
        s.Players.AddRange(Players);
        return s;
    }
}

public class RoomInfo {
    internal readonly RoomData data;
    internal RoomInfo(RoomData d) { data = d; }
    public string Name { get { return data.Name; } }
    public int PlayerCount { get { return data.Players.Count; } }
    public int MaxPlayers { get { return data.MaxPlayers; } }
    public bool IsOpen { get { return data.IsOpen; } }
    public bool IsVisible { get { return data.IsVisible; } }
    public Hashtable CustomProperties { get { return data.Props; } }
    public override string ToString() { return "Room: '" + Name + "' " + (IsVisible ? "visible" : "hidden") + "," + (IsOpen ? "open" : "closed") + " " + PlayerCount + "/" + MaxPlayers; }
}

public class Room : RoomInfo {
    internal Room(RoomData d) : base(d) { }
    public new bool IsOpen {
        get { return data.IsOpen; }
        set { if (data.IsOpen != value) { data.IsOpen = value; PhotonServer.RoomsChanged(); } }
    }
}

public struct PhotonMessageInfo {
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public PhotonMessageInfo(PhotonPlayer player, PhotonView view) { sender = player; photonView = view; }
}

public class PhotonStream {
    readonly List<object> data;
    int read;
    internal PhotonStream(bool write, object[] incoming) { isWriting = write; data = incoming == null ? new List<object>() : incoming.ToList(); }
    public bool isWriting { get; private set; }
    public void SendNext(object obj) {
        if (!isWriting) { UnityEngine.Debug.LogError("Error: you cannot write/send to a stream that is not in writing mode."); return; }
        data.Add(obj);
    }
    public object ReceiveNext() {
        if (isWriting) { UnityEngine.Debug.LogError("Error: you cannot read this stream for you are writing!"); return null; }
        return read < data.Count ? data[read++] : null;
    }
    internal object[] ToArray() { return data.ToArray(); }
}
