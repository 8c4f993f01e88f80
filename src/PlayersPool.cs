/*
 * Keeps one scene-wide list of player records, each pairing player stats with vehicle appearance,
 * and looks them up by network ID. The first PlayersPool to wake becomes the shared instance, and
 * any later one destroys its game object. Add re-sorts the list by network ID, so a record's
 * position follows ID order. Online, the load checks count against the Photon room; offline,
 * against GameInit's player count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerInfo : MonoBehaviour{
	public PlayerData data;
}

[System.Serializable]
public class InfoPlayer{
	public string name;
	public int damage;
	int health;

	/// <summary>
	/// Negative values clamp to zero, so assigning -15 stores 0.
	/// </summary>
	public int Health { get { return health; } set { health = value < 0 ? 0 : value; } }

	public int HealthFull;

	public int networkID;

	public bool IsLoaded;//флаг, указывающий, был ли город в сети, загружен автомобиль игрока из другого экземпляра клиента

	SyncStatus mStatus;

	public int Lives;

    public int Kills;

	/// <summary>
	/// GetID recomputes this on every read, and it is -2 when the ID is not found.
	/// </summary>
	public int listID{
		get{
			return PlayersPool.GetID(networkID);
		}
	}

	public SyncStatus Status{ get{ return mStatus; } set{mStatus=value;} }

	public Color Color;//цвет ника
}

[System.Serializable]
public class InfoVehicle{
	public int id;//индекс машины

	//base color
	public Color bodyColor;

	//vinyl
	public int vinyl;
	public Color vinylColor;

	//hood
	public CAR_PARTS_STYLE hoodStyle;
	public Color hoodColor;

	//glass
	public Color windowColor;
	public float windowToning;

	//wheels
	public int rims;
	public Color rimsColor;

	//suspension
	public Color caliperColor;

	//shadow
	[Range(0, 360)]
	public float shadowColorHue;
	[Range(0, 1)]
	public float shadowBrightness;
}

[System.Serializable]
public class PlayerData{
	public InfoPlayer player;
	public InfoVehicle vehicle;
}

public class PlayersPool : MonoBehaviour{
	static PlayersPool _main;

	public static PlayersPool main {
		get { return _main; }
	}

	void Awake(){
		if(!_main)
			_main=this;
		else
			Destroy(gameObject);
	}

	[SerializeField]
	List<PlayerData> players=new List<PlayerData>();

	public static List<PlayerData> Players { get { return main.players; } }

	public static int GetID(int networkID){
		var index=-2;
		// While the pool lacks some online players, the index comes from Photon's player list
		// sorted by ID: IDs 1, 4, 7 with networkID 4 give 1.
		if(Game.IsOnline && Players.Count<PhotonNetwork.playerList.Length){//if current player list have not all players - check it minus one
			var list=PhotonNetwork.playerList.OrderBy(x => x.ID).ToList();
			foreach(var photonPlayer in list)
				if(photonPlayer.ID==networkID)
					index=list.IndexOf(photonPlayer);
		}else
			foreach(var data in Players)
				if(data.player.networkID==networkID)
					index=Players.IndexOf(data);
		return index;
	}

	public static bool IsPlayerExist(int networkID){
		foreach(var i in Players)
			if(i.player.networkID==networkID)
				return true;
		return false;
	}

	public static bool IsAllLoaded() {
		// The counts must match exactly, so extra entries also give false.
		return Players.Count (x => x.player.IsLoaded) == (Game.IsOnline ? PhotonNetwork.room.PlayerCount : GameInit.main.PlayersCount);
	}

	public static bool IsAllLoaded(SyncStatus status) {
		return Players.Count (x => x.player.Status == status) == (Game.IsOnline ? PhotonNetwork.room.PlayerCount : GameInit.main.PlayersCount);
	}

	public static void Add(PlayerData data){
		if(!main)
			return;
		main.players.Add(data);
		// A stable sort by ID keeps equal IDs in insertion order and matches the ordering GetID
		// uses for Photon players.
		main.players = PlayersPool.Players.OrderBy(x => x.player.networkID).ToList();
	}
}
