using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One row of the finish table: place, nickname, kills and damage dealt by a player.
/// </summary>
public class Standings {

    public int Position;
    public string Name;
    public int Kills;
    public int Damage;
    public int NetworkID;

    public Standings(int position, InfoPlayer player) {
        Position = position;
        Name = player.name;
        Kills = player.Kills;
        Damage = player.damage;
        NetworkID = player.networkID;
    }

    /// <summary>
    /// Every player of the pool with the place GameInit gave it, best place first.
    /// </summary>
    public static List<Standings> FromPool() {
        return PlayersPool.Players
            .Select(x => new Standings(GameInit.main ? GameInit.main.PlaceOf(x) : 0, x.player))
            .OrderBy(x => x.Position).ToList();
    }
}
