/*
 * Loads the stageSelection scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class splashScreen : MonoBehaviour {

	void Start () {
        SceneManager.LoadScene("stageSelection");
	}
}
