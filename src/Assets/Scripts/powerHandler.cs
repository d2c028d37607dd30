/*
 * Grants a pickup's effect once when the player touches it, choosing the effect by the spawned
 * object's name and writing it into static fields on BuildBackground and the matching HUD label or
 * toggle. Enter and stay triggers both go through one handler, so a pickup spawned already
 * overlapping the player still fires. A flame contact removes the pickup without granting
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class powerHandler : MonoBehaviour {

	/// <summary>
	/// Blocks a second grant from a repeated trigger call in the frames before Destroy takes
	/// effect.
	/// </summary>
	private bool powerTaken;

	void OnTriggerEnter2D (Collider2D other)
	{
		makeCollision (other);
	}

	void OnTriggerStay2D (Collider2D other)
	{
		makeCollision (other);
	}

	private void makeCollision(Collider2D other)
	{
		// A flame touching the pickup reaches the else branch, but so does a player touching a
		// pickup that was already taken.
		if (other.gameObject.tag == "Player" && powerTaken == false) {
			powerTaken = true;
            // Instantiate appends "(Clone)" to names, so only spawned pickups can match these
            // branches.
            if (gameObject.name == "PowerAd(Clone)")
            {
                BuildBackground.stageTime += 60;
                BuildBackground.wasAdDisplayed = true;
                AdManager.Instance.showFullScreenAd();
			} else if (gameObject.name == "PowerRange(Clone)") {
				BuildBackground.bombRange++;
				GameObject.Find ("lblRange").GetComponent<Text>().text = BuildBackground.bombRange + "X";
			}else if (gameObject.name == "PowerMultiBomb(Clone)") {
				BuildBackground.bombTimer = 0.5f;
				GameObject.Find ("tglMultiBomb").GetComponent<Toggle>().isOn = true;
			}else if (gameObject.name == "PowerBombTimer(Clone)") {
				BuildBackground.bombTimerControl = 1;
				GameObject.Find ("tglBombControl").GetComponent<Toggle>().isOn = true;
				// A controls setting above zero shrinks the right blast button; zero or unset
				// shrinks the left one.
				if (PlayerPrefs.GetInt("controls") > 0) {
					RectTransform rt = GameObject.Find("btnBlastRight").GetComponent<RectTransform>();
	            	rt.localScale = new Vector3(0.75f,0.75f,1);
				} else {
					RectTransform rt = GameObject.Find("btnBlastLeft").GetComponent<RectTransform>();
	            	rt.localScale = new Vector3(0.75f,0.75f,1);
				}
			}else if (gameObject.name == "PowerWallPassThrough(Clone)") {
				BuildBackground.wallPassThrough = 1;
				GameObject.Find ("tglWallPass").GetComponent<Toggle>().isOn = true;
			}else if (gameObject.name == "PowerBombPassThrough(Clone)") {
				BuildBackground.bombPassThrough = 1;
				GameObject.Find ("tglBombPass").GetComponent<Toggle>().isOn = true;
			}else if (gameObject.name == "PowerBombProof(Clone)") {
				BuildBackground.bombProof = 1;
				GameObject.Find ("tglBombProof").GetComponent<Toggle>().isOn = true;
			}
            // The ad pickup plays no sound.
            if (gameObject.name != "PowerAd(Clone)")
            {
                GameObject.Find("MainAudio").SendMessage("playClip", "powerup");
            }
            Destroy (gameObject);
		} else if (other.gameObject.tag == "Flame") {
			Destroy (gameObject);
		}
	}
}
