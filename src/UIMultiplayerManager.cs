/*
 * Singleton that hooks the quick-match and cancel buttons to MatchMaking.StartGame and StopGame.
 * Awake keeps the first instance; a later duplicate removes only this component, not its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMultiplayerManager : MonoBehaviour {
    public static UIMultiplayerManager instance;

    public Button buttonQuickMatchSearch;
    public Button buttonCancelSearch;

    void Awake () {
        if (!instance)
            instance = this;
        else if (instance != this)
            Destroy(this);
    }

    void Init () {
        buttonQuickMatchSearch.onClick.AddListener( delegate { MatchMaking.StartGame(); } ); 
        buttonCancelSearch.onClick.AddListener( delegate { MatchMaking.StopGame(); } ); 
    }

}
