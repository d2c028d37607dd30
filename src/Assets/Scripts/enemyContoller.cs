/*
 * Moves an enemy along grid corridors in four directions (1 right, 2 up, 3 left, 4 down) and kills
 * the player on contact. After a half-second start delay, Update raycasts ahead each frame through
 * checkObstacle; a block snaps the enemy onto its cell and setDirection picks a random open way,
 * while a bomb reverses it. With randomTurn it also turns every turnTime when lined up with the
 * grid. The shared enemyAlive count rises in Start and falls in OnDestroy, and the door waits for
 * it to reach zero.
 */
using UnityEngine;

public class enemyContoller : MonoBehaviour {

	private Rigidbody2D myRig;
	public float speed = 1.5f;
	public float turnTime = 1.5f;
	private int direction;
	private bool applyVelocity;
	private Vector3 newPos;
	public bool randomTurn;
	private float nextTurnTime;
	private float offsetX;
	private float distanceX;
	private float offsetY;
	private float distanceY;
	private float reminderX;
	private float reminderY;
	private float startTime;
	public GameObject enemyDestroyer;

	// Use this for initialization
	void Start () 
	{
		BuildBackground.enemyAlive++;
		startTime = Time.time + 0.50f;
		myRig = gameObject.GetComponent<Rigidbody2D>();
		direction = generateRandoms(1, 5, new int[]{});
		nextTurnTime = Time.time + turnTime;
		// offsetX and offsetY hold the first decimal digit of the grid origin; e.g. first_block_x
		// 2.5 gives 5. An enemy with the same digit sits on a cell line.
		offsetX = Mathf.FloorToInt((BuildBackground.first_block_x - Mathf.Floor(BuildBackground.first_block_x)) * 10);
		offsetY = Mathf.FloorToInt((BuildBackground.first_block_y - Mathf.Floor(BuildBackground.first_block_y)) * 10);
	}

	// Update is called once per frame
	void Update () 
	{
		// Until startTime passes the enemy stands still through the else branch; afterwards
		// startTime is 0, so this runs once.
		if (startTime > 0 && Time.time > startTime) 
		{
			startTime = 0;
			applyVelocity = true;
		}
		else if (!BuildBackground.isGamePaused) 
		{
			if (applyVelocity) 
			{

				//only sync distanceX and distanceY offset every turnTime variables

				if (randomTurn) 
				{
					distanceX = Mathf.FloorToInt((transform.position.x - Mathf.Floor(transform.position.x)) * 10);
					distanceY = Mathf.FloorToInt((transform.position.y - Mathf.Floor(transform.position.y)) * 10);

					// Random turns wait for turnTime and for both axes to be lined up, so they
					// never start between cells.
					if(Time.time >= nextTurnTime && distanceX == offsetX && distanceY == offsetY)
						setDirection();
				}

				checkObstacle();

				if(direction == 1 )
				{
					myRig.velocity =  new Vector2(speed, 0);
				}
				else if(direction == 2 )
				{
					myRig.velocity =  new Vector2(0, speed);
				}
				else if(direction == 3 )
				{
					myRig.velocity =  new Vector2(speed * -1, 0);
				}
				else
				{
					myRig.velocity =  new Vector2(0, speed * -1);
				}
			}
			else
			{
				// Stopped after a hit with no open way; setDirection is retried every turnTime
				// until one opens.
				myRig.velocity =  new Vector2(0, 0);
				if(Time.time >= nextTurnTime)
					setDirection();
			}
		}
		else
		{
			myRig.velocity =  new Vector2(0, 0);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Player")
		{
			Destroy(other.gameObject);
		}
	}

	void changeDirection(GameObject other)
	{
		applyVelocity = false;

		// Blocks: snap to the cell one unit before the block, then choose a new direction. E.g.
		// heading right into a block at x 7 puts the enemy at x 6.
		if (other.gameObject.layer == LayerMask.NameToLayer("Block"))
		{
			newPos = transform.position;

			if(direction == 1 )
			{
				newPos.x = other.transform.position.x - 1;
			}
			else if(direction == 2 )
			{
				newPos.y = other.transform.position.y - 1; 
			}
			else if(direction == 3 )
			{
				newPos.x = other.transform.position.x + 1; 
			}
			else if(direction == 4 )
			{
				newPos.y = other.transform.position.y + 1; 
			}

			transform.position = newPos;
		} 
		else if (other.gameObject.tag == "bomb") 
		{
			// A bomb reverses the direction and keeps moving with no random choice.
			if(direction == 1 )
			{
				direction = 3;
			}
			else if(direction == 2 )
			{
				direction = 4;
			}
			else if(direction == 3 )
			{
				direction = 1; 
			}
			else if(direction == 4 )
			{
				direction = 2; 
			}

			applyVelocity = true;
			return;
		}

		setDirection();
	}

	void checkObstacle()
	{
		RaycastHit2D[] hit;

		if(direction == 1)
			hit = Physics2D.RaycastAll(transform.position, Vector2.right, 0.6f);
		else if(direction == 2)
			hit = Physics2D.RaycastAll(transform.position, Vector2.up, 0.6f);
		else if(direction == 3)
			hit = Physics2D.RaycastAll(transform.position, Vector2.left, 0.6f);
		else
			hit = Physics2D.RaycastAll(transform.position, Vector2.down, 0.6f);

		for (int i = 0; i < hit.Length; i++)
		{
			// Hits at distance 0 are colliders the ray starts inside, such as the enemy's own, and
			// are skipped.
			if(hit[i].distance > 0)
			{
				if(hit[i].collider.gameObject.layer == 8 || hit[i].collider.gameObject.tag == "bomb")
				{
					// Octopus enemies pass through wall and adWall; finding one ends the check for
					// this frame.
					if(gameObject.name == "octopus(Clone)")
					{
						if(hit[i].collider.gameObject.name == "wall(Clone)" || hit[i].collider.gameObject.name == "adWall(Clone)")
						{
							return;
						}
					}

					changeDirection(hit[i].collider.gameObject);
					break;
				}
			}
		}
	}

	void setDirection()
	{
		// exclusions[i] becomes i+1 when direction i+1 is blocked within one unit by a layer 8
		// object, else stays 0.
		int[] exclusions = new int[4] {0,0,0,0};

		for (int i = 0; i < 4; i++) 
		{
			RaycastHit2D[] hit;

			if(i == 0)
				hit = Physics2D.RaycastAll(transform.position, Vector2.right, 1f);
			else if(i == 1)
				hit = Physics2D.RaycastAll(transform.position, Vector2.up, 1f);
			else if(i == 2)
				hit = Physics2D.RaycastAll(transform.position, Vector2.left, 1f);
			else
				hit = Physics2D.RaycastAll(transform.position, Vector2.down, 1f);

			for (int j = 0; j < hit.Length; j++)
			{
				if(hit[j].distance > 0 && hit[j].collider.gameObject.layer == 8)
				{
					exclusions[i] = i+1;
					break;
				}
			}
		}

		// A remaining 0 means some way is open; if all four are blocked, direction and
		// applyVelocity are left unchanged.
		if(System.Array.IndexOf(exclusions, 0) >= 0)
		{
			direction = generateRandoms(1, 5, exclusions);
			applyVelocity = true;
		}

		nextTurnTime = Time.time + turnTime; 
	}

	int generateRandoms(int startPos, int endPos, int[] exclusions)
	{
		// Random.Range with ints excludes the upper bound, so values run 1 to 4; excluded values
		// are redrawn, which ends because callers leave at least one open.
		int myRand = Mathf.CeilToInt(Random.Range(startPos,endPos));

		if(System.Array.IndexOf(exclusions, myRand) != -1)
		{
			return generateRandoms(startPos,endPos,exclusions);
		}
		else
		{
			return myRand;
		}
	}


	void OnDestroy()
	{

		// Outside pause, a death counts down enemyAlive and spawns the effect.
		if (!BuildBackground.isGamePaused) 
		{	
			BuildBackground.enemyAlive--;

			Instantiate(enemyDestroyer, transform.position, transform.rotation);
		}
	}
}
