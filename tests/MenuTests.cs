/*
 * Xunit tests check the stage-selection menu: first-start defaults, settings saved in PlayerPrefs
 * and shown again after a restart, help pages, reset confirmation, rate, exit and play. Panels are
 * checked through their Animator's fadeIn value or their RectTransform scale, and Host.Start
 * restarts the game on the same saved prefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using admob;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Gives null when fadeIn was never set, which tells an unopened panel apart from one faded out
    /// (false).
    /// </summary>
    static object Fade(string panel) => Get<Animator>(panel).parameters.GetValueOrDefault("fadeIn");

    [Fact]
    public void FirstStartSwitchesSoundOnOpensHelpAndKeepsTheAdManager()
    {
        Assert.Equal("stageSelection", Engine.scene);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("sfx")));
        // On a fresh install, help opens by itself.
        Assert.Equal(true, Fade("panelHelp"));
        Assert.Equal("STAGE 1", Get<Text>("stage").text);
        Assert.True(Plays("loadingScreenController", "menuTheme"));
        // An interstitial is already loaded at start.
        Assert.True(Admob.Instance().isInterstitialReady());

        PlayerPrefs.SetInt("stage", 4);
        Host.Start();
        // The restart reuses the prefs written by the first start, so help stays closed.
        Assert.Null(Fade("panelHelp"));
        Assert.Equal("STAGE 4", Get<Text>("stage").text);
        Do("click btnPlay");
        // The AdManager object still exists after the scene change.
        Assert.NotNull(GameObject.Find("AdManager"));
    }

    [Fact]
    public void SettingsAreSavedAndShownAtTheNextStart()
    {
        Do("click btnHelpClose", "click btnSettings");
        Assert.Equal(1f, Get<RectTransform>("panelSettings").localScale.x);
        Assert.Equal(true, Fade("subPanelSettings"));

        Do("click tglMusic");
        // Turning music off stops the menu theme at once and saves 0.
        Assert.False(Get<AudioSource>("loadingScreenController").isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Do("click tglMusic");
        Assert.True(Plays("loadingScreenController", "menuTheme"));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));

        // Close hides the settings panel by scaling it to 0.
        Do("click tglSFX", "click tglControls", "click btnClose");
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("sfx"), PlayerPrefs.GetInt("controls")));
        Assert.Equal(0f, Get<RectTransform>("panelSettings").localScale.x);

        Host.Start();
        // After the restart each toggle shows its saved value: music was turned back on, SFX off
        // and controls on.
        Assert.Equal((true, false, true), (Get<Toggle>("tglMusic").isOn, Get<Toggle>("tglSFX").isOn, Get<Toggle>("tglControls").isOn));
    }

    [Fact]
    public void HelpTurnsItsPages()
    {
        Do("click btnHelpClose", "click btnHelp");
        Assert.Equal(true, Fade("panelHelp"));
        Assert.Equal((1f, 0f), (Get<RectTransform>("imgHelp1").localScale.x, Get<RectTransform>("imgHelp2").localScale.x));
        // On the first page, Previous is hidden, and Do's screen text says so.
        Assert.Contains("imgPrevious is hidden", Do("click imgPrevious"));

        Do("click imgNext");
        Assert.Equal((0f, 1f), (Get<RectTransform>("imgHelp1").localScale.x, Get<RectTransform>("imgHelp2").localScale.x));
        // Two pages: on the second, Next is hidden.
        Assert.Contains("imgNext is hidden", Do("click imgNext"));

        Do("click imgPrevious");
        Assert.Equal((1f, 0f), (Get<RectTransform>("imgHelp1").localScale.x, Get<RectTransform>("imgHelp2").localScale.x));
        Do("click btnHelpClose");
        // false, not null, since the panel was faded in and then out.
        Assert.Equal(false, Fade("panelHelp"));
    }

    [Fact]
    public void ResetAsksFirstThenStartsOver()
    {
        PlayerPrefs.SetInt("stage", 7);
        PlayerPrefs.SetInt("bombRange", 4);
        PlayerPrefs.SetInt("bombProof", 1);
        PlayerPrefs.SetInt("lifeCount", 5);
        Host.Start();
        Do("click btnSettings", "click tglReset");
        Assert.Equal(true, Fade("panelConfirmation"));
        Do("click btnResetCancel");
        // Cancel turns the reset toggle back off, closes the confirmation and keeps the saved
        // stage 7.
        Assert.Equal((false, false), (Get<Toggle>("tglReset").isOn, Fade("panelConfirmation")));
        Assert.Equal(7, PlayerPrefs.GetInt("stage"));

        Do("click tglReset", "click btnResetYes");
        // Yes restores the defaults: stage 1, range 1, timer 3, no bomb-proof and 3 lives.
        Assert.Equal((1, 1, 3f, 0, 3), (PlayerPrefs.GetInt("stage"), PlayerPrefs.GetInt("bombRange"), PlayerPrefs.GetFloat("bombTimer"), PlayerPrefs.GetInt("bombProof"), PlayerPrefs.GetInt("lifeCount")));
        Assert.Equal("STAGE 1", Get<Text>("stage").text);
        Assert.Equal((false, false), (Fade("panelConfirmation"), Fade("subPanelSettings")));
        Assert.Equal(0f, Get<RectTransform>("panelSettings").localScale.x);
    }

    [Fact]
    public void RatePrintsTheStoreAndExitEnds()
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        // Console output is captured to see what Rate prints.
        Console.SetOut(printed);
        try
        {
            Do("click btnRate");
        }
        finally
        {
            // Restored in finally, so a throwing click cannot leave later output captured.
            Console.SetOut(console);
        }
        Assert.Contains("play.google.com/store/apps/details", printed.ToString());
        Assert.False(Engine.quitting);
        Do("click btnExit");
        Assert.True(Engine.quitting);
    }

    [Fact]
    public void PlayShowsTheSavedStageWithItsMusic()
    {
        PlayerPrefs.SetInt("stage", 3);
        Host.Start();
        Do("click btnPlay");
        Assert.Equal("stageInfo", Engine.scene);
        Assert.Equal("STAGE 3", Get<Text>("txtStageInfo").text);
        Assert.True(Plays("stageInfo", "stageInfoTheme"));
        Do("wait 1.5");
        // After 1.5 s the stage-info scene is still shown.
        Assert.Equal("stageInfo", Engine.scene);
    }
}
