/*
 * Plays stage music on the first AudioSource and effects or jingles on the second, gated by the
 * saved music and sfx preferences, where 1 means on. Starting an effect or jingle always stops
 * whatever the second source was playing, and the music calls only touch the first source.
 */
using UnityEngine;

public class audioController : MonoBehaviour {

    public AudioClip stageTheme, doorFoundTheme, blast, powerup, allClear, gameover, stageover;

    private AudioSource myAudio, myClipAudio;

    /// <summary>
    /// Read from PlayerPrefs in Start; an unset key yields 0, so music and effects stay off until
    /// the preference is saved as 1.
    /// </summary>
    private int playMusic =1, playSFX = 1;

	// Use this for initialization
	void Start () {
        playMusic = PlayerPrefs.GetInt("music");
        playSFX = PlayerPrefs.GetInt("sfx");

        // Needs at least two AudioSource components on this object, and their order decides which
        // one plays music.
        myAudio = GetComponents<AudioSource>()[0];
        myClipAudio = GetComponents<AudioSource>()[1];
        myAudio.clip = stageTheme;
        if (playMusic == 1)
        {
            myAudio.Play();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void changeAudioToDoor()
    {
        myAudio.Stop();
        if (playMusic == 1)
        {
            myAudio.clip = doorFoundTheme;
            myAudio.Play();
        }
    }

    public void playClip(string clip)
    {
        if (myClipAudio.isPlaying)
        {
            myClipAudio.Stop();
        }
        if (playSFX == 1)
        {
            // An unknown name leaves the previous clip assigned, so that clip replays.
            if (clip == "blast")
            {
                myClipAudio.clip = blast;
            }
            else if (clip == "powerup")
            {
                myClipAudio.clip = powerup;
            }
            else if (clip == "allClear")
            {
                myClipAudio.clip = allClear;
            }
            myClipAudio.Play();
        }
    }

    public void playAudio(string clip)
    {
        if (myClipAudio.isPlaying)
        {
            myClipAudio.Stop();
        }
        // Jingles follow the music setting, not the sfx one.
        if (playMusic == 1)
        {
            if (clip == "gameover")
            {
                myClipAudio.clip = gameover;
            }
            else if (clip == "stageover")
            {
                myClipAudio.clip = stageover;
            }
            myClipAudio.Play(); 
        }
    }

    public void pause()
    {
        if (myAudio.isPlaying)
        {
            myAudio.Pause();
        }
    }
    public void resume()
    {
        if (!myAudio.isPlaying && playMusic == 1)
        {
            myAudio.UnPause();
        }
    }
    public void stop()
    {
        if (myAudio.isPlaying)
        {
            myAudio.Stop();
        }
    }
}
