/*
 * Loads the scene whose name the caller passes, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DemoScenes : MonoBehaviour {
	public void Load (string scene) {
		SceneManager.LoadScene(scene);
	}
}
