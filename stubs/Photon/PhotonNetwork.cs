// Stand-in for Photon PUN 1 PhotonNetwork: the client API, talking to the in-process PhotonServer.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Net = PhotonServer.Net;

/// <summary>
/// Each call forwards to PhotonServer and its state, and results come back later as callbacks from
/// PhotonServer's queue rather than from a network.
/// </summary>
public static class PhotonNetwork {
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;
    public static AuthenticationValues AuthValues;
    public static List<FriendInfo> Friends { get; internal set; }

    public static PhotonPlayer player { get { return PhotonServer.Local; } }
    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static bool connected { get { var s = PhotonServer.state; return s != Net.Disconnected && s != Net.Connecting && s != Net.Disconnecting; } }
    public static bool inRoom { get { return PhotonServer.state == Net.Room; } }
    public static Room room { get { return inRoom ? PhotonServer.localRoom : null; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? PhotonServer.current.Players.ToArray() : new PhotonPlayer[0]; } }
    public static bool isMasterClient { get { return inRoom && player.IsMasterClient; } }

    public static bool ConnectToBestCloudServer(string gameVersion) { return PhotonServer.Connect(gameVersion); }
    /// <summary>
    /// The region is ignored, unlike in PUN, so this does exactly what ConnectToBestCloudServer
    /// does.
    /// </summary>
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) { return PhotonServer.Connect(gameVersion); }
    public static void Disconnect() { PhotonServer.Disconnect(); }

    public static bool JoinLobby() { return PhotonServer.JoinLobby(); }
    public static RoomInfo[] GetRoomList() { return PhotonServer.roomList; }
    public static bool FindFriends(string[] friendsToFind) { return PhotonServer.FindFriends(friendsToFind); }
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers) { return PhotonServer.JoinRandom(expectedCustomRoomProperties, expectedMaxPlayers); }
    /// <summary>
    /// The typed lobby is ignored.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return PhotonServer.Create(roomName, roomOptions ?? new RoomOptions()); }
    /// <summary>
    /// expectedUsers is ignored.
    /// </summary>
    public static bool JoinRoom(string roomName, string[] expectedUsers = null) { return PhotonServer.Join(roomName); }

    public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName); }

    /// <summary>
    /// The interest group is ignored.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null) {
        if (!inRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current state: " + PhotonServer.state); return null; }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
        return PhotonServer.Spawn(prefab, position, rotation, player, data);
    }
}
