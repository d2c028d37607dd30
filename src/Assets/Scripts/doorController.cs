/*
 * When the player stands at the door with no enemies left, raises the stage and, below 5, the life
 * count, saves, plays the stage-over sound and pauses; Update loads stageInfo 5 seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class doorController : MonoBehaviour {

	private bool stageIncreased;
	private float resetStage;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(stageIncreased && Time.time > resetStage)
			{
				SceneManager.LoadScene("stageInfo");
			}
	}


	void OnTriggerEnter2D(Collider2D other)
	{

	}

	void OnTriggerStay2D(Collider2D other)
	{
		// Distance is compared in thousandths: only one rounding to 9.000 passes, e.g. 9.0004
		// gives 9000.
		float disTravel = Mathf.RoundToInt(Vector3.Distance(transform.position, other.gameObject.transform.position) * 1000);

		if(other.gameObject.tag == "Player" && BuildBackground.enemyAlive <= 0 && stageIncreased == false && disTravel == 9000)
		{
			stageIncreased = true;
			BuildBackground.stage++;
			if(BuildBackground.lifeCount < 5)
			{
				BuildBackground.lifeCount++;
			}

			BuildBackground.saveData();
			GameObject.Find("MainAudio").SendMessage("stop");
			GameObject.Find("MainAudio").SendMessage("playAudio", "stageover");
			resetStage = Time.time + 5.0f;
			BuildBackground.isGamePaused = true;
		}
	}
}
