/*
 * Links both pause toggles to one handler: on pauses the music, sets the shared pause flag and
 * sets timeScale to 0; off reverses this.
 */
using UnityEngine;
using UnityEngine.UI;

public class playPauseController : MonoBehaviour {

	private Toggle tglPlayPauseLeft;
	private Toggle tglPlayPauseRight;
	// Use this for initialization
	void Start () 
	{
		tglPlayPauseLeft = GameObject.Find("tglPlayPauseLeft").GetComponent<Toggle>();
		tglPlayPauseRight = GameObject.Find("tglPlayPauseRight").GetComponent<Toggle>();

		tglPlayPauseLeft.onValueChanged.AddListener(delegate (bool value) {
			PlayPausedClicked(value);
		});

		tglPlayPauseRight.onValueChanged.AddListener(delegate (bool value) {
			PlayPausedClicked(value);
		});
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void PlayPausedClicked(bool myVal)
	{
		if(myVal == true)
		{
			GameObject.Find("MainAudio").SendMessage("pause");
			BuildBackground.isGamePaused = true;
			// A timeScale of 0 stops Time.time, so bomb cooldowns and enemy turn timers hold while
			// paused.
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
			BuildBackground.isGamePaused = false;
			GameObject.Find("MainAudio").SendMessage("resume");
		}
	}
}
