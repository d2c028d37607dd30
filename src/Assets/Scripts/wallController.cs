/*
 * Lets the player walk through walls while wallPassThrough is 1, and spawns a WallDestroyer where
 * the wall stood when it is destroyed outside pause.
 */
using UnityEngine;

public class wallController : MonoBehaviour {
    public GameObject WallDestroyer;
	
	void OnTriggerExit2D (Collider2D other)
	{
		if (other.gameObject.tag == "Player") {
			// Makes the wall solid again once the player has left it.
			gameObject.GetComponent<Collider2D>().isTrigger = false;
		}
	}
	void OnCollisionEnter2D (Collision2D other)
	{
		if (BuildBackground.wallPassThrough == 1) {
			if(other.gameObject.tag == "Player"){
				gameObject.GetComponent<Collider2D>().isTrigger = true;
			}
		}
	}
    void OnDestroy()
    {
        if (!BuildBackground.isGamePaused)
        {
            GameObject wallDestroyerInstance = Instantiate(WallDestroyer, transform.position, transform.rotation);
            // The spawned object takes this wall's tag.
            wallDestroyerInstance.tag = gameObject.tag;
        }
    }
}
