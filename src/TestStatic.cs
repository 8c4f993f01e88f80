/*
 * Loads the named scene in single mode, replacing open scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestStatic : MonoBehaviour
{
	public void LoadLevel(string name)
	{
		SceneManager.LoadScene(name);
	}
}
