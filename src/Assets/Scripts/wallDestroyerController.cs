/*
 * Spawns an item where this object stood once it is destroyed. The object destroys itself 0.4
 * seconds after Start, and its tag then chooses between an ad item, the home object and a
 * power-up. The power-up is picked from a ladder of checks on BuildBackground's static state.
 */
using UnityEngine;

public class wallDestroyerController : MonoBehaviour {
    public GameObject home;
	public GameObject PowerRange;
	public GameObject PowerMultiBomb;
	public GameObject PowerBombPassThrough;
	public GameObject PowerWallPassThrough;
	public GameObject PowerBombTimer;
	public GameObject PowerBombProof;
    public GameObject PowerAd;
    
	void Start () {
		Destroy (gameObject, 0.4f);
	}
    void OnDestroy()
    {
        // Nothing spawns while BuildBackground.isGamePaused is true.
        if (!BuildBackground.isGamePaused)
        {
            if (gameObject.tag == "Ad")
            {
                Instantiate(PowerAd, transform.position, transform.rotation);
            }
            else if (gameObject.tag == "Door")
            {
                Instantiate(home, transform.position, transform.rotation);
                // Finds MainAudio by name and asks it, through SendMessage, to run
                // changeAudioToDoor.
                GameObject.Find("MainAudio").SendMessage("changeAudioToDoor");
            }
            else if (gameObject.tag == "Power")
            {
                // The first matching check wins, so bombRange 1 yields PowerRange even when
                // bombTimer is 3.
                if (BuildBackground.bombRange < 2)
                {
                    Instantiate(PowerRange, transform.position, transform.rotation);
                }
                else if (BuildBackground.bombTimer == 3)
                {
                    Instantiate(PowerMultiBomb, transform.position, transform.rotation);
                }
                else if (BuildBackground.bombRange < 4)
                {
                    Instantiate(PowerRange, transform.position, transform.rotation);
                }
                else if (BuildBackground.bombTimerControl == 0 && BuildBackground.stage > 4)
                {
                    Instantiate(PowerBombTimer, transform.position, transform.rotation);
                }
                else if (BuildBackground.bombRange < 5)
                {
                    Instantiate(PowerRange, transform.position, transform.rotation);
                }
                else if (BuildBackground.wallPassThrough == 0 && BuildBackground.stage > 6)
                {
                    Instantiate(PowerWallPassThrough, transform.position, transform.rotation);
                }
                else if (BuildBackground.bombPassThrough == 0 && BuildBackground.stage > 8)
                {
                    Instantiate(PowerBombPassThrough, transform.position, transform.rotation);
                }
                else if (BuildBackground.bombProof == 0 && BuildBackground.stage > 10)
                {
                    Instantiate(PowerBombProof, transform.position, transform.rotation);
                }
                else
                {
                    // Multi-bomb is the default when every earlier check fails.
                    Instantiate(PowerMultiBomb, transform.position, transform.rotation);
                }
            }
        }
    }
}
