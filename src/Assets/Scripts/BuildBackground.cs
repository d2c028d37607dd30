/*
 * Sets up and runs one stage of a grid-based bomb game. It reads saved progress and power-ups from
 * PlayerPrefs, then picks random numbered open cells for breakable walls, a door, a power-up, ad
 * walls and several enemy kinds. On the first physics step it lays out border blocks, fixed
 * pillars, walls and enemies across the camera view. After that it counts down a 180-second clock,
 * plays an all-clear clip once enemyAlive reaches zero, and waits three seconds after a game over
 * before loading another scene. Static fields carry stage, lives, bomb state and power-ups to
 * other scripts, and saveData writes them back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BuildBackground : MonoBehaviour {

	public GameObject block, blockPlain, wall, adWall, bomb, bomber;
	private Quaternion blockRotation;
	private Camera myCamera;
	/// <summary>
	/// World-space corners of the camera view; during building, myPos_Min is also reused as the
	/// moving spawn position.
	/// </summary>
	private Vector3 myPos_Min, myPos_Max;

    public Text txtTemp;

	/// <summary>
	/// Both loops use &lt;=, so 50 gives 51 columns, indexed 0 to 50.
	/// </summary>
	private int numOfCols = 50;

	/// <summary>
	/// Start leaves this at 10, so the grid is built on the first FixedUpdate; 11 then marks the
	/// build as done and turns on the all-clear check.
	/// </summary>
	private int isScreenBuild = 0;
	/// <summary>
	/// Holds the numbers of the open cells that get walls; the door, power-up and ad walls are
	/// chosen by an index into this array, not by cell number.
	/// </summary>
	private int[] wallRandom;
	private int wallCount;
	/// <summary>
	/// Both are indices into wallRandom, so each picks which wall hides the item.
	/// </summary>
	private int doorLocation, powerUpsLocation;
    /// <summary>
    /// Holds wallRandom indices as well; they are compared against the wall's index when it is
    /// spawned.
    /// </summary>
    private int[] adPowerLocation;
	
	/// <summary>
	/// bombCount is the number of live bombs; bombController increments it in Start and decrements
	/// it in OnDestroy.
	/// </summary>
	public static int stage = 1, stageTime, bombRange = 1, bombCount=0;
	private int stageTimer;
	
	public static float bombTimer = 3; 
	public static float first_block_x = 0, first_block_y = 0;
    public Text txtTimer;
    private Animator txtTimeFlash;
    public Text txtStage;
    public Text txtLife;

    // all the enemy valiables
    public GameObject enemyBalloon, enemyDungli, enemySherkhan, enemyOctopus, enemyKabila;
    public static int enemyAlive = 0;
    private int[] balloonLocations, dungliLocations, sherkhanLocations, octopusLocations, kabilaLocations;

    //init game exit and GameOver values
    public static float resetGame = 0;
    public static bool isGameOver = false;
    public static bool isGamePaused = false;
    public static int lifeCount = 3;

    // init the buttons
    public static bool blastBomb = false;

    public  static bool wasAdDisplayed = false;

    //init power ups
    public static int bombTimerControl = 0;
    public static int wallPassThrough = 0;
    public static int bombPassThrough = 0;
    public static int bombProof = 0;

    public static string tmpMessage = string.Empty;

    /// <summary>
    /// Static fields keep their values across scene loads, so the per-stage flags are cleared here,
    /// while stage, lives and power-ups are kept.
    /// </summary>
    void resetVariables()
    {
        isScreenBuild = 0;
        resetGame = 0;
        isGameOver = false;
        isGamePaused = false;
        enemyAlive = 0;
        blastBomb = false;
        wasAdDisplayed = false;
        bombCount = 0;
        tmpMessage = string.Empty;
    }

	// Use this for initialization
	void Start () {
        resetVariables();
        // This must run before wallCount is computed, because it may replace stage with the saved
        // value.
        loadData();
        
		blockRotation = Quaternion.Euler(new Vector3(0,0,0));
		myCamera = GetComponent<Camera>();

        txtTimeFlash = txtTimer.GetComponent<Animator>();

		// For example, stage 1 gives 51 walls, stage 10 gives 105, and stage 11 gives 111, which
		// is capped to 110.
		wallCount = (stage * 6) + 45; // this is a count for number of walls
		if (wallCount > 110)
		{
			wallCount = 110;
		}
		wallRandom = new int[wallCount];
        // One ad slot per started ten walls: 51 × 0.1 is 5.1, which rounds up to 6.
        adPowerLocation = new int[Mathf.CeilToInt(wallCount * 0.1f)];

        // The single zero slot only blocks index 0 for the door draw. Random.Range with int bounds
        // excludes the upper bound, so the door index falls in 0 to wallCount-2.
        int[] exclusions = new int[1];
		doorLocation = generateRandoms( 0, (wallCount - 1), exclusions);
        exclusions[0] = doorLocation;
        // The door index is excluded so the power-up never shares the door's wall.
        powerUpsLocation = generateRandoms(0, (wallCount-1), exclusions);
        
        // The order matters here. Ad picks must exclude the door and power-up, and FillEnemies
        // needs both wallRandom filled and the enemy arrays sized by InitEnemiesArray.
        FillAdPowerUps();
        FillWallArray();
        InitEnemiesArray();
        FillEnemies();

        //Timer
        stageTime = stageTimer = 180;
        txtTimer.text = "TIME " + stageTime;
        txtStage.text = "STAGE " + stage;
        txtLife.text = "LIFE " + lifeCount;

        //Show/Hide controls and set their sizes
        if (bombTimerControl == 1)
        {
            // A positive "controls" preference selects the right-hand button layout; zero or unset
            // selects the left-hand one.
            if (PlayerPrefs.GetInt("controls") > 0)
            {
                RectTransform rectShow = GameObject.Find("btnBlastRight").GetComponent<RectTransform>();
                rectShow.localScale = new Vector3(0.75f, 0.75f, 1);
            }
            else
            {
                RectTransform rectShow = GameObject.Find("btnBlastLeft").GetComponent<RectTransform>();
                rectShow.localScale = new Vector3(0.75f, 0.75f, 1);
            }
        }
        if (PlayerPrefs.GetInt("controls") > 0)
        {
            // play pause
            RectTransform rectShow = GameObject.Find("tglPlayPauseRight").GetComponent<RectTransform>();
            rectShow.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            // play pause
            RectTransform rectShow = GameObject.Find("tglPlayPauseLeft").GetComponent<RectTransform>();
            rectShow.localScale = new Vector3(1, 1, 1);
        }

        // Start ends at 10, so the next FixedUpdate takes the build branch below.
        isScreenBuild = 10;

	}

    void FixedUpdate () {

        txtTemp.text = tmpMessage;

        if (!isGamePaused)
        {
            // For example, 65.7 seconds after load gives 180 - 65 = 115. While paused, the value
            // is not recomputed, so the display freezes.
            stageTimer = stageTime - Mathf.FloorToInt(Time.timeSinceLevelLoad);
            txtTimer.text = "TIME " + stageTimer;
            txtTimeFlash.SetInteger("timeValue", stageTimer);
        }
        if (stageTimer <= 0)
        {
            // GameOver returns at once when isGameOver is already set, so calling it every step
            // once time runs out has no further effect.
            GameOver(true);
        }

        // Game exit after some time
        if (isGameOver && Time.time >= resetGame)
        {
            isGameOver = false;
            // Only the out-of-lives path in GameOver writes "GAME OVER"; any other text sends the
            // player to stageInfo.
            if (GameObject.Find("txtGameOver").GetComponent<Text>().text == "GAME OVER")
            {   // lose everything to save to zero if user has lost his 3 lifes and goes back to stage selection
                SceneManager.LoadScene("stageSelection");
            }
            else
            {
                SceneManager.LoadScene("stageInfo");
            }
        }

		// This counting branch runs only when the value is below 10, which Start does not leave it
		// at.
		if (isScreenBuild < 10)
		{
			isScreenBuild ++;
		}
		else if (isScreenBuild == 10)
		{
			// Build game intial backgrounds
			isScreenBuild ++;
			myPos_Min = myCamera.ScreenToWorldPoint(new Vector3(0, 0, 1));
			myPos_Max = myCamera.ScreenToWorldPoint(new Vector3 (Screen.width, Screen.height, 1));

			// Row count is twice the world y of the top edge.
			float numOfRows = myPos_Max.y * 2;
			first_block_x = 0;
			first_block_y = 0;
			float lastColumnX = 0;
			// Shifts the first column half a unit right, so block centres sit inside the left edge
			// of the view.
			myPos_Min.x += 0.5f;

			// Builds the bottom and top borders, with block at the bottom and blockPlain at the
			// top of each column. After the first column, the bottom y becomes the negated top y.
			for (int j = 0; j <= numOfCols; j ++)
			{
				if (j == 0)
				{
					first_block_x = myPos_Min.x;
					first_block_y = myPos_Min.y;
				}
				Instantiate(block, myPos_Min, blockRotation);
				myPos_Min.y = myPos_Max.y;
				Instantiate(blockPlain, myPos_Min, blockRotation);
				myPos_Min.y = -myPos_Max.y;
				lastColumnX = myPos_Min.x;
				myPos_Min.x += 1 ;
			}

            // Interior rows start one unit above the bottom border.
            myPos_Min.y += 1;

            bool buildBlocks = false;
			// counter numbers only open cells, starting at 1, while cellNumber numbers every
			// visited cell. The random picks refer to counter values.
			int counter = 1;
			int cellNumber = 1;
			
			GameObject wallInstance;

			for (int i = 1; i <= (numOfRows - 1); i ++)
			{
				myPos_Min.x = first_block_x;
				while (myPos_Min.x <= lastColumnX)
				{
					// On odd rows every inner cell is open. On even rows the flag carries over and
					// flips per cell, and the forced block at column 0 makes them alternate block,
					// open, block, so columns 0, 2, 4… get pillars.
					if (i % 2 == 1)
					{
						buildBlocks = true;
					}
					if (myPos_Min.x == first_block_x || lastColumnX - myPos_Min.x < 1)
					{
						buildBlocks = false;
					}
					// Cell 2 is row 1, column 1, which is also open cell 1, so the bomber starts
					// on counter 1.
					if (cellNumber == 2)
					{
						bomber.transform.position = myPos_Min;
					}
					if (buildBlocks == false)
					{
						Instantiate(block, myPos_Min, blockRotation);
					}
					else
					{
						// Walls are checked before enemies, so a wall cell never also gets an
						// enemy. The found index then decides door, power-up, ad or plain wall.
						int index = System.Array.IndexOf(wallRandom, counter);
						if (index >= 0)
						{
							if (index == doorLocation)
							{
								wallInstance = Instantiate(wall, myPos_Min, blockRotation);
                                wallInstance.tag = "Door";
							}
                            else if (index == powerUpsLocation)
                            {
                                wallInstance = Instantiate(wall, myPos_Min, blockRotation);
                                wallInstance.tag = "Power";
                            }else if (System.Array.IndexOf(adPowerLocation, index) >= 0)
                            {
                                wallInstance = Instantiate(adWall, myPos_Min, blockRotation);
                                wallInstance.tag = "Ad";
                            }
							else
							{
								wallInstance = Instantiate(wall, myPos_Min, blockRotation);
                                wallInstance.tag = "Wall";
                            }
						}
                        else if (System.Array.IndexOf(balloonLocations, counter) >= 0)
                        {
                            Instantiate(enemyBalloon, myPos_Min, blockRotation);
                        }
                        else if (System.Array.IndexOf(dungliLocations, counter) >= 0)
                        {
                            Instantiate(enemyDungli, myPos_Min, blockRotation);
                        }
                        else if (System.Array.IndexOf(sherkhanLocations, counter) >= 0)
                        {
                            Instantiate(enemySherkhan, myPos_Min, blockRotation);
                        }
                        else if (System.Array.IndexOf(octopusLocations, counter) >= 0)
                        {
                            Instantiate(enemyOctopus, myPos_Min, blockRotation);
                        }
                        else if (System.Array.IndexOf(kabilaLocations, counter) >= 0)
                        {
                            Instantiate(enemyKabila, myPos_Min, blockRotation);
                        }
                        counter ++;
					}
					// Together with the reset above, this gives the alternating pattern on even
					// rows.
					buildBlocks = !buildBlocks;
					cellNumber ++;
					myPos_Min.x += 1;
					
				}
                myPos_Min.y += 1;
            }
        }else if (enemyAlive == 0)
        {
            GameObject.Find("MainAudio").SendMessage("playClip", "allClear");
            // Moving the count below zero makes this branch play the all-clear clip only once.
            enemyAlive--;
        }

    }

	/// <summary>
	/// Passes its own array as the exclusion list, so each new pick differs from earlier ones.
	/// Unfilled slots hold 0, which the 1 to 339 range never returns.
	/// </summary>
	void FillWallArray()
	{
		for (int i = 0; i < wallRandom.Length; i ++)
		{
			wallRandom[i] = generateRandoms( 1, 340, wallRandom);
		}
	}


    /// <summary>
    /// Ad picks are drawn from 1 to wallCount-1 and compared to wallRandom indices, so index 0 is
    /// never an ad wall. Each pick is appended after the door and power-up slots to stay unique.
    /// </summary>
    void FillAdPowerUps()
    {
        int[] exclusions = new int[(adPowerLocation.Length + 2)];
        exclusions[0] = doorLocation;
        exclusions[1] = powerUpsLocation;
        for (int i = 0; i < adPowerLocation.Length; i++)
        {
            int randomNum = generateRandoms(1, wallCount, exclusions);
            exclusions[i+2] = randomNum;
            adPowerLocation[i] = randomNum;
        }
    }

    /// <summary>
    /// The exclusion array is laid out as walls first, then each enemy kind in turn. Each new pick
    /// avoids every wall and every enemy placed before it, so no two things share a cell.
    /// </summary>
    void FillEnemies()
    {
        int[] exclusions = new int[(wallRandom.Length + balloonLocations.Length + dungliLocations.Length + 
            sherkhanLocations.Length + octopusLocations.Length + kabilaLocations.Length)];

        for (int i = 0; i < wallRandom.Length; i++)
        {
            exclusions[i] = wallRandom[i];
        }

        // Fill Balloons
        int randNum;
        for (int i = 0; i < balloonLocations.Length; i ++)
        {
            randNum = generateRandoms(1, 340, exclusions);
            exclusions[i + wallRandom.Length] = randNum;
            balloonLocations[i] = randNum;
        }

        // Fill Dunglis
        for (int i = 0; i < dungliLocations.Length; i++)
        {
            randNum = generateRandoms(1, 340, exclusions);
            exclusions[i + wallRandom.Length + balloonLocations.Length] = randNum;
            dungliLocations[i] = randNum;
        }
        // Fill Sherkhans
        for (int i = 0; i < sherkhanLocations.Length; i++)
        {
            randNum = generateRandoms(1, 340, exclusions);
            exclusions[i + wallRandom.Length + balloonLocations.Length + dungliLocations.Length] = randNum;
            sherkhanLocations[i] = randNum;
        }
        // Fill Octopuses
        for (int i = 0; i < octopusLocations.Length; i++)
        {
            randNum = generateRandoms(1, 340, exclusions);
            exclusions[i + wallRandom.Length + balloonLocations.Length + dungliLocations.Length + 
                sherkhanLocations.Length] = randNum;
            octopusLocations[i] = randNum;
        }
        // Fill Kabilas
        for (int i = 0; i < kabilaLocations.Length; i++)
        {
            randNum = generateRandoms(1, 340, exclusions);
            exclusions[i + wallRandom.Length + balloonLocations.Length + dungliLocations.Length + sherkhanLocations.Length +
                octopusLocations.Length] = randNum;
            kabilaLocations[i] = randNum;
        }
    }

	/// <summary>
	/// Draws from startPos up to endPos-1 and retries recursively until the value is outside
	/// exclusions and is not 1, 2 or 50. With 51 columns, open cells 1 and 2 are the bomber's start
	/// and the cell to its right, and open cell 50 is row 2, column 1, directly above the start.
	/// </summary>
	int generateRandoms(int startPos, int endPos, int[] exclusions)
	{
		int randNum = Mathf.CeilToInt(Random.Range(startPos, endPos));
		int index = System.Array.IndexOf(exclusions, randNum);
		if (index == -1)
		{
			if (randNum!= 1 && randNum != 2 && randNum != 50)
            {
                return randNum;
            }
		}
		return generateRandoms(startPos, endPos, exclusions);
	}

    /// <summary>
    /// A zero or missing preference leaves the static at its current value. Each loaded power-up
    /// also switches on its matching UI toggle.
    /// </summary>
    void loadData()
    {
        if (PlayerPrefs.GetInt("stage") > 0)
        {
            stage = PlayerPrefs.GetInt("stage");
        }
        if (PlayerPrefs.GetInt("bombRange") > 0)
        {
            bombRange = PlayerPrefs.GetInt("bombRange");
            GameObject.Find("lblRange").GetComponent<Text>().text = bombRange + "X";
        }
        if (PlayerPrefs.GetFloat("bombTimer") > 0)
        {
            bombTimer = PlayerPrefs.GetFloat("bombTimer");
            // A saved fuse shorter than the default 3 seconds marks the multi-bomb toggle as on.
            if (bombTimer < 3)
            {
                GameObject.Find("tglMultiBomb").GetComponent<Toggle>().isOn = true;
            }
        }
        if (PlayerPrefs.GetInt("bombTimerControl") > 0)
        {
            bombTimerControl = PlayerPrefs.GetInt("bombTimerControl");
            GameObject.Find("tglBombControl").GetComponent<Toggle>().isOn = true;
        }
        if (PlayerPrefs.GetInt("wallPassThrough") > 0)
        {
            wallPassThrough = PlayerPrefs.GetInt("wallPassThrough");
            GameObject.Find("tglWallPass").GetComponent<Toggle>().isOn = true;
        }
        if (PlayerPrefs.GetInt("bombPassThrough") > 0)
        {
            bombPassThrough = PlayerPrefs.GetInt("bombPassThrough");
            GameObject.Find("tglBombPass").GetComponent<Toggle>().isOn = true;
        }
        if (PlayerPrefs.GetInt("bombProof") > 0)
        {
            bombProof = PlayerPrefs.GetInt("bombProof");
            GameObject.Find("tglBombProof").GetComponent<Toggle>().isOn = true;
        }
        if (PlayerPrefs.GetInt("lifeCount") > 0)
        {
            lifeCount = PlayerPrefs.GetInt("lifeCount");
        }
    }

    public static void saveData()
    {
        PlayerPrefs.SetInt("stage", stage);
        PlayerPrefs.SetInt("bombRange", bombRange);
        PlayerPrefs.SetFloat("bombTimer", bombTimer);
        PlayerPrefs.SetInt("bombTimerControl", bombTimerControl);
        PlayerPrefs.SetInt("wallPassThrough", wallPassThrough);
        PlayerPrefs.SetInt("bombPassThrough", bombPassThrough);
        PlayerPrefs.SetInt("bombProof", bombProof);
        PlayerPrefs.SetInt("lifeCount", lifeCount);
    }

    /// <summary>
    /// Integer division rounds the stage down to a multiple of five: stage 13 gives 13 / 5 = 2, so
    /// stage 10. Stage 7 gives 5, and stages 1 to 5 reset to 1.
    /// </summary>
    public static void resetData()
    {
        if (stage > 5)
        {
            stage = Mathf.RoundToInt(stage / 5) * 5;
        }
        else
        {
            stage = 1;
        }
        lifeCount = 3;
        saveData();
    }

    public static void GameOver(bool timeup = false)
	{
        // The flag makes this run once per stage. It also sets isGamePaused, which stops the clock
        // and keeps bombController.OnDestroy from blasting.
        if (!isGameOver)
        {
            GameObject.Find("MainAudio").SendMessage("stop");
            // With lives left, progress is saved. At zero, resetData rolls the stage back and
            // restores 3 lives before the "GAME OVER" text is shown.
            lifeCount--;
            if (lifeCount <= 0)
            {
                resetData();
                Text textGameOver = GameObject.Find("txtGameOver").GetComponent<Text>();
                textGameOver.text = "GAME OVER";
                GameObject panelGameOver = GameObject.Find("panelGameOver");
                panelGameOver.GetComponent<Animator>().SetTrigger("gameOver");
            }
            else
            {
                saveData();
                if (timeup)
                {
                    Text textGameOver = GameObject.Find("txtGameOver").GetComponent<Text>();
                    textGameOver.text = "OPPS!! TIME UP!!";
                    GameObject panelGameOver = GameObject.Find("panelGameOver");
                    panelGameOver.GetComponent<Animator>().SetTrigger("gameOver");
                }
                
            }
            GameObject.Find("MainAudio").SendMessage("playAudio", "gameover");
            // FixedUpdate loads the next scene once Time.time reaches this value, three seconds
            // later.
            resetGame = Time.time + 3;
            isGameOver = true;
            isGamePaused = true;
        }
	}

    // update the enemy locations array
    void InitEnemiesArray()
    {
        // Sets how many of each enemy kind the stage gets; any stage outside 1 to 9, including 10
        // and above, uses the last set. It must run before FillEnemies, which fills these arrays.
        if (stage == 1)
        {
            balloonLocations = new int[8];
            dungliLocations = new int[0];
            sherkhanLocations = new int[0];
            octopusLocations = new int[0];
            kabilaLocations = new int[0];
        }
        else if (stage == 2)
        {
            balloonLocations = new int[7];
            dungliLocations = new int[3];
            sherkhanLocations = new int[0];
            octopusLocations = new int[0];
            kabilaLocations = new int[0];
        }
        else if (stage == 3)
        {
            balloonLocations = new int[9];
            dungliLocations = new int[3];
            sherkhanLocations = new int[0];
            octopusLocations = new int[0];
            kabilaLocations = new int[0];
        }
        else if (stage == 4)
        {
            balloonLocations = new int[7];
            dungliLocations = new int[4];
            sherkhanLocations = new int[2];
            octopusLocations = new int[0];
            kabilaLocations = new int[0];
        }
        else if (stage == 5)
        {
            balloonLocations = new int[6];
            dungliLocations = new int[5];
            sherkhanLocations = new int[4];
            octopusLocations = new int[0];
            kabilaLocations = new int[0];
        }
        else if (stage == 6)
        {
            balloonLocations = new int[5];
            dungliLocations = new int[5];
            sherkhanLocations = new int[3];
            octopusLocations = new int[1];
            kabilaLocations = new int[0];
        }
        else if (stage == 7)
        {
            balloonLocations = new int[5];
            dungliLocations = new int[4];
            sherkhanLocations = new int[3];
            octopusLocations = new int[3];
            kabilaLocations = new int[0];
        }
        else if (stage == 8)
        {
            balloonLocations = new int[4];
            dungliLocations = new int[3];
            sherkhanLocations = new int[3];
            octopusLocations = new int[3];
            kabilaLocations = new int[2];
        }
        else if (stage == 9)
        {
            balloonLocations = new int[4];
            dungliLocations = new int[6];
            sherkhanLocations = new int[3];
            octopusLocations = new int[2];
            kabilaLocations = new int[3];
        }
        else
        {
            balloonLocations = new int[2];
            dungliLocations = new int[5];
            sherkhanLocations = new int[5];
            octopusLocations = new int[4];
            kabilaLocations = new int[4];
        }
    }
}
