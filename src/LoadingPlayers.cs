using TMPro;
using UnityEngine;

/// <summary>
/// "PLAYERS n/max" line of the search view; hidden while no room is joined.
/// </summary>
public class LoadingPlayers : MonoBehaviour {

    [SerializeField] TextMeshProUGUI txtPlayers;
    [SerializeField] GameObject pnlPlayers;

    /// <summary>
    /// ready: players in the room, roomMax: room size, modeMax: size the mode asks for; all 0 clears.
    /// </summary>
    public void SetPlayersLoaded(int ready, int roomMax, int modeMax) {
        bool show = roomMax > 0 || modeMax > 0;
        if (pnlPlayers) pnlPlayers.SetActive(show);
        if (txtPlayers) txtPlayers.text = show ? "PLAYERS " + ready + "/" + (roomMax > 0 ? roomMax : modeMax) : string.Empty;
    }
}
