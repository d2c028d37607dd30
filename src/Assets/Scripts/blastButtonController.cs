/*
 * Enables the blast button on the side chosen by the saved controls preference, but only while the
 * bomb timer control is 1 and bombs remain; pressing it sets the shared BuildBackground.blastBomb
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class blastButtonController : MonoBehaviour {

    public Button btnBlastLeft, btnBlastRight;

    private Button btnBlast;

	// Use this for initialization
	void Start () {
        // Any positive value picks the right button.
        if (PlayerPrefs.GetInt("controls") > 0)
        {
            btnBlast = btnBlastRight;
        }
        else
        {
            btnBlast = btnBlastLeft;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (BuildBackground.bombTimerControl == 1 && BuildBackground.bombCount > 0)
        {
            btnBlast.interactable = true;
        }
        else
        {
            btnBlast.interactable = false;
        }
	}
    public void btnBlastPressed()
    {
        BuildBackground.blastBomb = true;
    }
}
