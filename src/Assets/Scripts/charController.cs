/*
 * Drives the touch-controlled bomber: each frame it turns swipes into one-axis grid movement, taps
 * into bomb drops, and steers a clamped follow camera. Update reads touches and sets moveH, moveV
 * and faceDirection, and animation, footstep audio and velocity follow from those. alignBomber and
 * plantBomb both snap to whole-unit steps from initPos, which Update records on its first frame.
 * It reads and clears static flags on BuildBackground, and its destruction spawns the
 * charDestroyer effect unless the game is paused.
 */
using UnityEngine;

public class charController : MonoBehaviour 
{
	private Rigidbody2D myRig;
	/// <summary>
	/// Facing codes, also sent to the Animator as walkDirection: 1 left, 2 right, 3 up, 4 down; 0
	/// is sent only when standing still.
	/// </summary>
	private int faceDirection;
	private int lastFaceDirection;

	public GameObject bomb;
	public GameObject charDestroyer;

	//speed variables
	private float moveH;
	private float moveV;
	private float speed;
	//speed variables

	//camera related variables
	public Camera myCam; 
	private Transform camTrans;
	float screen_offset;
	float screen_max_x;
	private Touch touch1;
	private Touch touch2;
	//camera related variables

	//animation variables
	Animator myAnim;
	//animation variables

	//audio variables
	private AudioSource myAudio;
	//audio variables

	public RectTransform btnBombRight;
	public RectTransform btnBombLeft;
	public RectTransform btnPauseLeft;
	public RectTransform btnPauseRight;
	private RectTransform btnBomb;
	private RectTransform btnPause;

	private float nextFire = 0.0f;
	private Vector2 initPos;
	private Vector2 curPos;
	/// <summary>
	/// Level width in grid columns, used to find the rightmost camera x.
	/// </summary>
	private int numOfCols = 50;

	/// <summary>
	/// Screen position where the tracked first touch began; Vector2.zero means no touch is being
	/// tracked.
	/// </summary>
	private Vector2 touch1Data = Vector2.zero;
	private float touch1DiffX;
	private float touch1DiffY;

	private float touch1StartTime;
	private float touch2StartTime;
	private float touch1EndTime;
	private float touch2EndTime;


	// Use this for initialization
	void Start () 
	{
		myRig = gameObject.GetComponent<Rigidbody2D>();
		myAnim = gameObject.GetComponent<Animator>();
		myAudio = gameObject.GetComponent<AudioSource>();

		camTrans = myCam.gameObject.transform;
		faceDirection = 2; // RIGHT
		lastFaceDirection = 2; // RIGHT
		speed = 3.0f;

		initPos = Vector2.zero;
		touch1Data = Vector2.zero;

		// A positive controls preference puts the bomb and pause buttons on the right;
		// checkUIPosition only tests the pair chosen here.
		if (PlayerPrefs.GetInt("controls") > 0) 
		{
			btnBomb = btnBombRight;
			btnPause = btnPauseRight;
		}
		else
		{
			btnBomb = btnBombLeft;
			btnPause = btnPauseLeft;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		//this is used to make sure bomber moves exact grid position
		if (initPos.x == 0) 
		{
			// An initPos.x of 0 marks the first frame: record the start cell and camera limit and
			// skip input. E.g. bomber at x 1 with the camera at x 5 gives offset 4 and
			// screen_max_x 1 + 50 - 4 - 2 = 45.
			initPos = transform.position;
			screen_offset = Mathf.Abs(camTrans.position.x - transform.position.x);
			screen_max_x = (transform.position.x + numOfCols) - screen_offset - 2;
			return;
		}

		if(!BuildBackground.isGamePaused && !BuildBackground.wasAdDisplayed)
		{

			if (Input.touchCount > 0 && BuildBackground.blastBomb == false)
			{
				touch1 = Input.GetTouch(0);

				// Touches on the bomb or pause button are left to the UI and move nothing.
				if(checkUIPosition(touch1.position) == true)
				{
					//do nothing
				}
				else if(touch1Data == Vector2.zero && touch1.phase == TouchPhase.Began)
				{
					touch1Data = touch1.position;
					touch1StartTime = Time.time;

					moveH = 0;
					moveV = 0;
				}
				else if (touch1.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled)
				{
					// A tap, released within one second and under 15 pixels from its start on each
					// axis, drops a bomb; any release also stops the bomber.
					if((Time.time - touch1StartTime) < 1.0f && Mathf.Abs(touch1.position.x - touch1Data.x) < 15.0f && Mathf.Abs(touch1.position.y - touch1Data.y) < 15.0f)
					{
						plantBomb();
					}

					touch1Data = Vector2.zero;

					moveH = 0;
					moveV = 0;
				}
				else if(touch1.phase == TouchPhase.Moved)
				{
					touch1DiffX = touch1.deltaPosition.x;
					touch1DiffY = touch1.deltaPosition.y;

					// Moves under 2 pixels per frame are ignored; otherwise the larger axis wins
					// and the other is zeroed. E.g. delta (5, -3) gives moveH 1, moveV 0.
					if(Mathf.Abs(touch1DiffX) > 2.0f || Mathf.Abs(touch1DiffY) > 2.0f)
					{
						if(Mathf.Abs(touch1DiffX) > Mathf.Abs(touch1DiffY))
						{
							if(touch1DiffX > 0.0f)
							{
								moveH = 1;
							}
							else
							{
								moveH = -1;
							}
							moveV = 0;
						}
						else
						{
							if(touch1DiffY > 0.0f)
							{
								moveV = 1;
							}
							else
							{
								moveV = -1;
							}
							moveH = 0;
						}
					}
				}
			}

			// A second finger drops a bomb when it lifts, with no tap time or distance limits.
			if (Input.touchCount > 1)
			{
				touch2 = Input.GetTouch(1);
				if (checkUIPosition(touch2.position) == true) 
				{
					//do nothing
				}
				else if(touch2.phase == TouchPhase.Ended)
				{
					plantBomb();
				}
			}

			if(moveH > 0 && faceDirection != 2)
			{
				faceDirection = 2;
			}
			else if(moveH < 0 && faceDirection != 1)
			{
				faceDirection = 1;
			}

			if(moveV > 0 && faceDirection != 3)
			{
				faceDirection = 3;
			}
			else if(moveV < 0 && faceDirection != 4)
			{
				faceDirection = 4;
			}

			if(moveH == 0 && moveV == 0)
			{
				if(myAudio.isPlaying == true)
				{
					myAudio.Stop();
				}

				myAnim.SetInteger("walkDirection", 0);
			}
			else
			{
				if(!myAudio.isPlaying && PlayerPrefs.GetInt("sfx") == 1)
				{
					myAudio.Play();
				}
				myAnim.SetInteger("walkDirection", faceDirection);
			}

			// Each change of facing snaps the bomber to the grid before it moves the new way.
			if(lastFaceDirection != faceDirection)
			{
				alignBomber();
				lastFaceDirection = faceDirection;
			}

			myRig.velocity = new Vector2(moveH*speed, moveV*speed);

			if(Input.GetAxis ("Jump") > 0)
			{
				plantBomb();
			}

			//camera
			camTrans.position = Vector3.Lerp(camTrans.position, new Vector3(transform.position.x,camTrans.position.y,camTrans.position.z), 5 * Time.deltaTime);


			// The camera eases toward the bomber's x, then is clamped between 0 and screen_max_x.
			if(camTrans.position.x < 0)
			{
				camTrans.position = new Vector3(0f,camTrans.position.y,camTrans.position.z);
			}
			else if(camTrans.position.x > screen_max_x)
			{
				camTrans.position =  new Vector3(screen_max_x,camTrans.position.y,camTrans.position.z);
			}
			//camera
		}
		else
		{
			// While paused or after an ad, the ad flag is cleared so play resumes next frame if
			// not paused, and the bomber is stopped and silenced.
			BuildBackground.wasAdDisplayed = false;

			moveH = 0;
			moveV = 0;

			myRig.velocity = new Vector2(moveH, moveV);

			myAnim.SetInteger("walkDirection", 0);

			if(myAudio.isPlaying == true)
			{
				myAudio.Stop();
			}
		}
	}

	/// <summary>
	/// Returns true when a screen point lies strictly inside the chosen bomb or pause button;
	/// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0, 1 and 3
	/// give the left, bottom, top and right edges.
	/// </summary>
	bool checkUIPosition(Vector2 touchPoint)
	{
		Vector3[] corners = new Vector3[4];

		btnBomb.GetWorldCorners(corners);

		Vector3[] corners1 = new Vector3[4];

		btnPause.GetWorldCorners(corners1);

		if((touchPoint.x > corners[0].x && touchPoint.x < corners[3].x && touchPoint.y > corners[0].y && touchPoint.y < corners[1].y) || (touchPoint.x > corners1[0].x && touchPoint.x < corners1[3].x && touchPoint.y > corners1[0].y && touchPoint.y < corners1[1].y))
		{
			return true;
		}

		return false;
	}

	void alignBomber()
	{
		// Moves to initPos plus a whole number of units. E.g. initPos.x 1.5 and x 4.3: -2.8 rounds
		// to -3, absolute 3, so x becomes 4.5.
		curPos.x = initPos.x + Mathf.Abs(Mathf.RoundToInt(initPos.x - transform.position.x));
		curPos.y = initPos.y + Mathf.Abs(Mathf.RoundToInt(initPos.y - transform.position.y));

		transform.position = curPos;
	}

	void plantBomb()
	{
		if (Time.time > nextFire)
		{
			// Bombs are rate-limited by BuildBackground.bombTimer.
			nextFire = Time.time + BuildBackground.bombTimer;

			curPos.x = initPos.x + Mathf.Abs(Mathf.RoundToInt(initPos.x - transform.position.x));
			curPos.y = initPos.y + Mathf.Abs(Mathf.RoundToInt(initPos.y - transform.position.y));

			// The snapped cell is probed with a 0.4 radius; if the collider returned is the door
			// or on layer 8, no bomb is placed.
			Collider2D collider = Physics2D.OverlapCircle(curPos, 0.4f);

			if(collider.gameObject.name != "door(Clone)" && collider.gameObject.layer != 8)
			{
				Instantiate(bomb, curPos, transform.rotation);
			}

		}
	}

	void OnDestroy()
	{
		// While paused no death effect is spawned, so the game over it leads to is skipped too.
		if (!BuildBackground.isGamePaused) 
		{
			Instantiate(charDestroyer, transform.position, transform.rotation);
		}
	}
}
