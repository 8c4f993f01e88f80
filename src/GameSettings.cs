/*
 * Plain container of match options; every field is per instance except CloudRegion, which reads
 * and writes the shared "CloudRegion" PlayerPrefs key, so all instances see one stored value.
 */
using UnityEngine;

public class GameSettings {
    public ServerMode Server = ServerMode.RANDOM;
    public CloudRegionCode CloudRegion {
        get { return (CloudRegionCode) PlayerPrefs.GetInt("CloudRegion"); }
        set { PlayerPrefs.SetInt("CloudRegion", (int) value); }
    }
    public string ArenaID = CONTENT.ARENAS[0];
    public int MaxPlayers = 6;
    public float TimerHit = 30;
    public int Lives = 1;
    public bool Statistics;
    public bool Currency;
    public bool ParallelMode;
}
