/*
 * Runs the title menu. On Start it stores first-run defaults in PlayerPrefs, shows the saved
 * stage, sets the music, SFX and controls toggles from stored 0/1 flags, and makes each toggle
 * write its flag back when it changes. Button handlers open and close the settings, help and
 * reset-confirmation panels, either through an Animator "fadeIn" bool or by scaling a
 * RectTransform between zero and one. Confirming a reset rewrites the saved progress keys and
 * closes both the confirmation and settings panels. Every panel is looked up by name with
 * GameObject.Find, so the scene object names must match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class loadingScreenController : MonoBehaviour {
	public Text stage;

	private AudioSource myAudio;

	// Use this for initialization
	void Start () 
	{
		myAudio = GetComponent<AudioSource>();

		// GetInt returns 0 for a missing key, so a fresh install enters this branch once; it turns
		// music and sfx on and opens the help panel.
		if(PlayerPrefs.GetInt("isFirstTime") <= 0)
		{
			PlayerPrefs.SetInt("isFirstTime", 1);
			PlayerPrefs.SetInt("music", 1);
			PlayerPrefs.SetInt("sfx", 1);
			btnHelpPressed(); //load help in first time
		}

		// A stored stage of 0 or below, which includes a missing key, is shown as STAGE 1.
		if(PlayerPrefs.GetInt("stage") > 0)
		{
			stage.text = "STAGE " + PlayerPrefs.GetInt("stage");
		}
		else
		{
			stage.text = "STAGE 1";
		}

		Toggle tglMusic = GameObject.Find("tglMusic").GetComponent<Toggle>();

		// Only a stored 0 turns music off, and any other value starts playback. The listener is
		// added after this, so setting isOn here writes nothing back.
		if(PlayerPrefs.GetInt("music") == 0)
		{
			tglMusic.isOn = false;
		}
		else
		{
			myAudio.Play();
		}
		
		tglMusic.onValueChanged.AddListener(delegate (bool value) {
			if(value == true)
			{
				PlayerPrefs.SetInt("music", 1);
				myAudio.Play();
			}
			else
			{
				myAudio.Stop();
				PlayerPrefs.SetInt("music", 0);
			}
		});

		Toggle tglSFX = GameObject.Find("tglSFX").GetComponent<Toggle>();

		if(PlayerPrefs.GetInt("sfx") == 0)
		{
			tglSFX.isOn = false;
		}

		tglSFX.onValueChanged.AddListener(delegate (bool value) {
			if(value == true)
			{
				PlayerPrefs.SetInt("sfx", 1);
			}
			else
			{
				PlayerPrefs.SetInt("sfx", 0);
			}
		});

		Toggle tglControls = GameObject.Find("tglControls").GetComponent<Toggle>();

		// This is the reverse of music and sfx: only a stored 1 changes the toggle, so otherwise
		// it keeps its state from the scene.
		if(PlayerPrefs.GetInt("controls") == 1)
		{
			tglControls.isOn = true;
		}

		tglControls.onValueChanged.AddListener(delegate (bool value) {
			if(value == true)
			{
				PlayerPrefs.SetInt("controls", 1);
			}
			else
			{
				PlayerPrefs.SetInt("controls", 0);
			}
		});

		Toggle tglReset = GameObject.Find("tglReset").GetComponent<Toggle>();
		// Turning reset on only fades in the confirmation panel. The toggle stays on until Yes or
		// Cancel runs btnResetCancelPressed, which clears it.
		tglReset.onValueChanged.AddListener(delegate (bool value) {
			if(value == true)
			{
				GameObject.Find("panelConfirmation").GetComponent<Animator>().SetBool("fadeIn", true);
			}
		});
	}
	
	
	/// <summary>
	/// Restores the progress keys to their starting values (stage 1, three lives, a 3-second bomb
	/// timer). The music, sfx and controls flags are left unchanged.
	/// </summary>
	public void btnResetYesPressed()
	{
		PlayerPrefs.SetInt("stage",1);
		PlayerPrefs.SetInt("bombRange", 1);
		PlayerPrefs.SetFloat("bombTimer", 3.0f);
		PlayerPrefs.SetInt("bombTimerControl", 0);
		PlayerPrefs.SetInt("wallPassThrough", 0);
		PlayerPrefs.SetInt("bombPassThrough", 0);
		PlayerPrefs.SetInt("bombProof", 0);
		PlayerPrefs.SetInt("lifeCount", 3);
		
		stage.text = "STAGE 1";
		btnResetCancelPressed();
		btnClosedPressed();
	}
	
	public void btnResetCancelPressed()
	{
		// Setting isOn to false calls the reset listener with false, which does nothing, so this
		// cannot reopen the confirmation.
		GameObject.Find("tglReset").GetComponent<Toggle>().isOn = false;
		GameObject.Find("panelConfirmation").GetComponent<Animator>().SetBool("fadeIn", false);
	}

	public void btnPlayPressed()
	{
		SceneManager.LoadScene("stageInfo");
	}

	public void btnSettingsPressed()
	{
		// The panel is hidden by scaling it to zero rather than deactivating it, because
		// GameObject.Find only finds active objects.
		GameObject.Find("panelSettings").GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
		GameObject.Find("subPanelSettings").GetComponent<Animator>().SetBool("fadeIn", true);
	}

	public void btnClosedPressed()
	{
		GameObject.Find("subPanelSettings").GetComponent<Animator>().SetBool("fadeIn", false);
		GameObject.Find("panelSettings").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
	}

	public void btnHelpPressed()
	{
		// Help has two pages. Page 1 is shown with Next visible and Previous hidden, and
		// btnNextPressed swaps all four scales.
		GameObject.Find("imgHelp1").GetComponent<RectTransform>().localScale = new Vector3(1,1,0);
		GameObject.Find("imgHelp2").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
		GameObject.Find("imgNext").GetComponent<RectTransform>().localScale = new Vector3(1,1,0);
		GameObject.Find("imgPrevious").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);

		GameObject.Find("panelHelp").GetComponent<Animator>().SetBool("fadeIn", true);
	}

	public void btnNextPressed()
	{
		GameObject.Find("imgHelp1").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
		GameObject.Find("imgHelp2").GetComponent<RectTransform>().localScale = new Vector3(1,1,0);
		GameObject.Find("imgNext").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
		GameObject.Find("imgPrevious").GetComponent<RectTransform>().localScale = new Vector3(1,1,0);
	}

	public void btnPreviousPressed()
	{
		GameObject.Find("panelHelp").GetComponent<Animator>().SetBool("fadeIn", true);
		GameObject.Find("imgHelp1").GetComponent<RectTransform>().localScale = new Vector3(1,1,0);
		GameObject.Find("imgHelp2").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
		GameObject.Find("imgNext").GetComponent<RectTransform>().localScale = new Vector3(1,1,0);
		GameObject.Find("imgPrevious").GetComponent<RectTransform>().localScale = new Vector3(0,0,0);
	}

	public void btnHelpClosePressed()
	{
		GameObject.Find("panelHelp").GetComponent<Animator>().SetBool("fadeIn", false);
	}

	public void btnRatePressed()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
	}

	public void btnSharePressed()
	{
	}

	public void btnExitPressed()
	{
		// Application.Quit has no effect when running in the editor.
		Application.Quit();
	}

}
