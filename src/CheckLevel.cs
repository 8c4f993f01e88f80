/*
 * Loads the Launcher scene at start when LOADING.main is unset; otherwise destroys its own object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckLevel : MonoBehaviour
{

	void Start ()
    {
        Check();
	}

    void Check()
    {
        if(!LOADING.main)
        {
            SceneManager.LoadScene("Launcher");
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
