/*
 * Starts background music whenever a scene loads. The scene name picks the clip list: "Menu" gets
 * the menu list and "Game" the game list, and each is passed to AudioManager.PlayMusic. Any other
 * scene name leaves the current music as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioBundle : MonoBehaviour
{
    public static AudioBundle main = null;

    [SerializeField]
    private List<AudioClip> clipsMenu;

    [SerializeField]
    private List<AudioClip> clipsGame;

    private void Awake()
    {
        if (!main)
        {
            main = this;
        }
        else
        {
            // Only this component is removed from a duplicate; its game object stays.
            Destroy(this);
        }
    }

    public static List<AudioClip> ClipsMenu
    {
        get
        {
            return main.clipsMenu;
        }
    }

    public static List<AudioClip> ClipsGame
    {
        get
        {
            return main.clipsGame;
        }
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        Init(scene);
    }

    void Init(Scene scene)
    {
        switch (scene.name)
        {
            case "Menu":
                // The randomize argument is left false, so the clips play in list order and wrap
                // back to the first.
                AudioManager.PlayMusic(ClipsMenu);
                break;
            case "Game":
                AudioManager.PlayMusic(ClipsGame);
                break;
        }
    }
}
