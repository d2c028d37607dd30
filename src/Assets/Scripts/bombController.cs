/*
 * Runs a placed bomb from its fuse to its blast. It uses static state in BuildBackground to decide
 * whether the bomb explodes on a timer or on the blastBomb flag, and whether the player can walk
 * through it. When the bomb object is destroyed, OnDestroy casts rays in four directions up to
 * bombRange. It destroys the first wall or bomb each ray meets, along with enemies along the way,
 * and the player unless bombProof is set. It then scales flame objects to reach the cell where
 * each ray stopped.
 */
using UnityEngine;

public class bombController : MonoBehaviour {

	/// <summary>
	/// Fuse length in seconds; it applies only when remote blast control is off.
	/// </summary>
	public float DestroyTime;
    public GameObject flameX, flameY, flameCenter;

    private Collider2D myCol; // bombCollider
    private AudioSource myAudio;

	// Use this for initialization
	void Start () {
        if (PlayerPrefs.GetInt("sfx") == 1)
        {
            myAudio = GetComponent<AudioSource>();
            myAudio.Play();
        }
        // Counted here and released in OnDestroy, so blastBomb is cleared only after the last bomb
        // is gone.
        BuildBackground.bombCount ++;
		if (BuildBackground.bombTimerControl == 0)
		{
			// With blast control on, there is no timer; the bomb waits for
			// BuildBackground.blastBomb.
			Destroy(gameObject, DestroyTime);
		}
		myCol = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update () {
        // player platend the bomb and user has blast control
        if (BuildBackground.bombTimerControl == 1 && BuildBackground.blastBomb)
        {
            // Every controlled bomb reads the same flag, so all of them go off in the same frame.
            Destroy(gameObject); // ondestroy method will be called and will perform the remaining tasks
        }
	}

    void OnTriggerExit2D(Collider2D other)
    {
        // Once the player steps off the bomb, its collider becomes solid, unless bomb pass-through
        // is active.
        if (other.gameObject.tag == "Player" && BuildBackground.bombPassThrough == 0)
        {
            myCol.isTrigger = false;
        }
        
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // With pass-through, touching the player turns the collider back into a trigger.
        if (BuildBackground.bombPassThrough == 1)
        {
            if (other.gameObject.tag == "Player")
            {
                gameObject.GetComponent<Collider2D>().isTrigger = true;
            }
        }
        
    }

    void OnDestroy()
    {
        // A game over sets isGamePaused, so bombs destroyed afterwards, including on scene unload,
        // neither blast nor change bombCount.
        if (!BuildBackground.isGamePaused)
        {
            BuildBackground.bombCount--;
            if (BuildBackground.bombCount <= 0)
            {
                BuildBackground.blastBomb = false;
            }
            GameObject.Find("MainAudio").SendMessage("playClip", "blast");
            // Each direction starts at full range and is shortened when something stops the flame.
            float[] distance = new float[4] { BuildBackground.bombRange, BuildBackground.bombRange, BuildBackground.bombRange, BuildBackground.bombRange };

            for (int i = 0; i < 4; i++)
            {
                RaycastHit2D[] hits;
                if (i == 0)
                {
                    hits = Physics2D.RaycastAll(transform.position, Vector2.right, BuildBackground.bombRange);
                }
                else if (i == 1)
                {
                    hits = Physics2D.RaycastAll(transform.position, Vector2.up, BuildBackground.bombRange);
                }
                else if (i == 2)
                {
                    hits = Physics2D.RaycastAll(transform.position, Vector2.left, BuildBackground.bombRange);
                }
                else {
                    hits = Physics2D.RaycastAll(transform.position, Vector2.down, BuildBackground.bombRange);
                }
                // Hits come ordered by distance, so the first stopping object ends that direction.
                for (int h = 0; h < hits.Length; h++)
                {
                    // ray reached a wall
                    if (hits[h].collider.gameObject.name == "wall(Clone)" || hits[h].collider.gameObject.name == "adWall(Clone)" || hits[h].collider.gameObject.tag == "bomb")
                    {
                        // Destroying a hit bomb runs its own OnDestroy, which sets off a chain
                        // blast.
                        Destroy(hits[h].collider.gameObject, 0.1f);
                        // The flame length rounds up to a whole cell; a hit at 0.4 units gives 1.
                        distance[i] = Mathf.Ceil(hits[h].distance);
                        break;

                    }
                    // ray reached an enemy
                    else if (hits[h].collider.gameObject.tag == "Enemy")
                    {
                        Destroy(hits[h].collider.gameObject, 0.1f);
                    }
                    // ray reached a player/user
                    else if (hits[h].collider.gameObject.tag == "Player" && BuildBackground.bombProof == 0)
                    {
                        Destroy(hits[h].collider.gameObject, 0.1f);
                        distance[i] = Mathf.Ceil(hits[h].distance);
                        break;
                    }
                    // ray reached a block
                    else if (hits[h].collider.gameObject.tag == "Block")
                    {
                        distance[i] = Mathf.Ceil(hits[h].distance);
                        break;
                    }
                }
            }

            // Each flame is centred half its length from the bomb and scaled to length + 1. For
            // example, distance 2 gives a flame centred 1 unit right that is 3 units long.
            GameObject flameRight = Instantiate(flameX, new Vector3(transform.position.x + distance[0] * 0.5f, transform.position.y, transform.position.z), Quaternion.Euler(new Vector3(0, 0, 180)));
            flameRight.transform.localScale = new Vector3(distance[0] + 1, 1, 1);

            GameObject flameUp = Instantiate(flameY, new Vector3(transform.position.x, transform.position.y + distance[1] * 0.5f, transform.position.z), Quaternion.Euler(new Vector3(0, 0, 180)));
            flameUp.transform.localScale = new Vector3(1, distance[1] + 1, 1);

            GameObject flameLeft = Instantiate(flameX, new Vector3(transform.position.x - distance[2] * 0.5f, transform.position.y, transform.position.z), Quaternion.Euler(new Vector3(0, 0, 0)));
            flameLeft.transform.localScale = new Vector3(distance[2] + 1, 1, 1);

            GameObject flameDown = Instantiate(flameY, new Vector3(transform.position.x, transform.position.y - distance[3] * 0.5f, transform.position.z), Quaternion.Euler(new Vector3(0, 0, 0)));
            flameDown.transform.localScale = new Vector3(1, distance[3] + 1, 1);

            Instantiate(flameCenter, transform.position, transform.rotation);
        }
    }
    
}
