/*
 * Keeps the player's profile and lifetime totals in PlayerPrefs, one key per value, all through
 * static members, so no instance is needed. Nickname, avatar and rank are overwritten by their Set
 * methods. Games, destructions, damage, cash, coins and distance are added to, so those Set
 * methods take increments, not totals. Integer keys that were never stored read back as
 * PlayerPrefs' default of 0, so new players start from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class Statistics
{
    const string keyNickName = "parameter_nickname";
    const string keyAvatar = "parameter_avatar";
    const string keyGames = "parameter_games";
    const string keyPlace = "parameter_place";
    const string keyRank = "parameter_rank";
    const string keyDestructions = "parameter_destructions";
    const string keyDamage = "parameter_damage";
    const string keyCash = "parameter_cash";
    const string keyCoins = "parameter_coins";
    const string keyDistance = "parameter_distance";


    public Statistics()
    {
    }


    //NICK NAME
    static string ParameterNickname
    {
        get { return PlayerPrefs.GetString(keyNickName); }
        set { PlayerPrefs.SetString(keyNickName, value); }
    }

    public static void NickNameSet(string value)
    {
        ParameterNickname = value;
    }

    public static string NickNameGet()
    {
        return ParameterNickname;
    }


    //AVATAR
    static int ParameterAvatar
    {
        get { return PlayerPrefs.GetInt(keyAvatar); }
        set { PlayerPrefs.SetInt(keyAvatar, value); }
    }

    public static void AvatarSet(int value)
    {
        ParameterAvatar = value;
    }

    public static int AvatarGet()
    {
        return ParameterAvatar;
    }


    //GAMES
    static int ParameterGames
    {
        get { return PlayerPrefs.GetInt(keyGames); }
        set { PlayerPrefs.SetInt(keyGames, value); }
    }

    public static void GamesSet()
    {
        // Each call adds exactly one game; it takes no argument, so several games cannot be
        // recorded at once.
        ParameterGames++;
    }

    public static int GamesGet()
    {
        return ParameterGames;
    }


    //PLACE
    public static void PlaceSet(int place)
    {
        // There is one counter per finishing place, keyed by the prefix with the place appended,
        // so place 3 increments "parameter_place3".
        PlayerPrefs.SetInt(keyPlace + place, (PlayerPrefs.GetInt(keyPlace + place) + 1));
    }

    public static int PlaceTimesGet(int place)
    {
        return PlayerPrefs.GetInt(keyPlace + place);
    }

    /// <summary>
    /// Mean finishing place over places 1 to 6. Example: 4 games with two wins and two third places
    /// give (2×1 + 2×3) / 4 = 2. Returns 0 when no games are stored. Places above 6 count in the
    /// games total but add nothing to the sum, which pulls the mean down.
    /// </summary>
    public static float PlaceAprGet()
    {
        float summ = 0;
        for (int i = 1; i < 7; i++)
        {
            summ += PlaceTimesGet(i) * i;
        }
        return GamesGet() != 0 ? (summ / GamesGet()) : 0f;
    }

    //WINS
    public static int WinsGet()
    {
        // A win is a first place, so this reads the place-1 counter.
        return PlaceTimesGet(1);
    }

    //CARS
    public static int CarsGet()
    {
        // Counts the entries of CONTENT.CARS for which CARS.CarGet returns true for that key.
        int cars = 0;

        foreach (KeyValuePair< int,string> car in CONTENT.CARS)
        {
            if (CARS.CarGet(car.Key)) cars++;
        }

        return cars;
    }


    //RANK
    static int ParameterRank
    {
        get { return PlayerPrefs.GetInt(keyRank);}
        set { PlayerPrefs.SetInt(keyRank, value); }
    }

    public static void RankSet(int value)
    {
        ParameterRank = value;
    }

    public static int RankGet()
    {
        return ParameterRank;
    }


    //DESTRUCTIONS
    static int ParameterDestructions
    {
        get { return PlayerPrefs.GetInt(keyDestructions); }
        set { PlayerPrefs.SetInt(keyDestructions, value); }
    }

    public static void DestructionsSet(int value)
    {
        // Adds to the stored total rather than replacing it; damage, cash, coins and distance
        // below work the same way, and all are int keys.
        ParameterDestructions += value;
    }

    public static int DestructionsGet()
    {
        return ParameterDestructions;
    }


    //DAMAGE
    static int ParameterDamage
    {
        get { return PlayerPrefs.GetInt(keyDamage); }
        set { PlayerPrefs.SetInt(keyDamage, value); }
    }

    public static void DamageSet(int value)
    {
        ParameterDamage += value;
    }

    public static int DamageGet()
    {
        return ParameterDamage;
    }

    //CASH
    static int ParameterCash
    {
        get { return PlayerPrefs.GetInt(keyCash); }
        set { PlayerPrefs.SetInt(keyCash, value); }
    }

    public static void CashSet(int value)
    {
        ParameterCash += value;
    }

    public static int CashGet()
    {
        return ParameterCash;
    }

    //COINS
    static int ParameterCoins
    {
        get { return PlayerPrefs.GetInt(keyCoins); }
        set { PlayerPrefs.SetInt(keyCoins, value); }
    }

    public static void CoinsSet(int value)
    {
        ParameterCoins += value;
    }

    public static int CoinsGet()
    {
        return ParameterCoins;
    }

    //DISTANCE
    static int ParameterDistance
    {
        get { return PlayerPrefs.GetInt(keyDistance); }
        set { PlayerPrefs.SetInt(keyDistance, value); }
    }

    public static void DistanceSet(int value)
    {
        ParameterDistance += value;
    }

    public static int DistanceGet()
    {
        return ParameterDistance;
    }

}
