/*
 * Shows the saved stage number for two seconds, plays music if enabled, then loads the Main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class stageInfo : MonoBehaviour
{
    public Text txtStageInfo;
    private float forwardTime;
    AudioSource myAudio;

	// Use this for initialization
	void Start ()
    {
		myAudio = GetComponent<AudioSource> ();
        // GetInt returns 0 for a missing key, so an unsaved or non-positive stage shows as STAGE
        // 1.
        if (PlayerPrefs.GetInt("stage") > 0)
        {
            txtStageInfo.text = "STAGE " + PlayerPrefs.GetInt("stage");
        } else
        {
            txtStageInfo.text = "STAGE 1";
        }
        // This is an absolute time, so Update switches scenes two seconds after Start.
        forwardTime = Time.time + 2;
		if(PlayerPrefs.GetInt("music") == 1){
			myAudio.Play ();
		}
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.time > forwardTime)
        {
            SceneManager.LoadScene("Main");
        }
	}
}
