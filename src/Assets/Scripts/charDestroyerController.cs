/*
 * Plays the death sound when sfx is on, removes itself after one second, and on removal reports
 * game over unless paused.
 */
using UnityEngine;

public class charDestroyerController : MonoBehaviour {

	private AudioSource myAudio;

	// Use this for initialization
	void Start () 
	{

		if(PlayerPrefs.GetInt("sfx") == 1)
		{
			myAudio = GetComponent<AudioSource>();
			myAudio.Play();
		}

		Destroy(gameObject, 1.0f);

	}

	void OnDestroy()
	{
		if (!BuildBackground.isGamePaused) 
		{
			BuildBackground.GameOver(false);
		}
	}
}
