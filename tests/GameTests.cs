/*
 * Xunit tests play whole levels through the Play base class. Each test opens the saved stage with
 * ToLevel, and most clear row 1 with Quiet. It then sends player commands through Do and checks
 * scene objects, UI texts, BuildBackground statics and PlayerPrefs. Power-up templates come from
 * the wall destroyer that Behind reaches, and Place copies them onto cells. Because the Play
 * constructor resets the statics and PlayerPrefs, a test sets them before ToLevel or before
 * restarting the host with Host.Start, so that the level starts with those values.
 */
using System;
using System.Linq;
using admob;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Evaluated on every read, so it leaves out enemies destroyed since the last use.
    /// </summary>
    static GameObject[] Enemies => All(o => o.tag == "Enemy");

    [Fact]
    public void PowerUpsAreTakenByWalkingOntoThemAndWork()
    {
        ToLevel();
        Quiet();
        wallDestroyerController behind = Behind;
        GameObject[] powers = { behind.PowerRange, behind.PowerMultiBomb, behind.PowerBombTimer, behind.PowerWallPassThrough, behind.PowerBombPassThrough, behind.PowerBombProof };
        for (int i = 0; i < powers.Length; i++)
        {
            // Puts the six power-ups on columns 2 to 7 of row 1, right of the bomber's start at
            // column 1, so one rightward swipe walks over all of them.
            Place(powers[i], 2 + i, 1);
        }
        // This wall at column 9 lies past the power-ups. The bomber ends near column 10 at the
        // later check, which shows that it walked through the wall.
        Place(Get<BuildBackground>("Main Camera").wall, 9, 1);
        Do("swipe right", "wait 0.4");
        Assert.True(Plays("MainAudio", "powerup"));
        Do("wait 2.6", "release");
        // No object named Power... is left, so each of the six was taken.
        Assert.Empty(All(o => o.name.StartsWith("Power")));
        // Range goes from the reset value of 1 to 2, shown as "2X". The bomb timer drops from 3 to
        // 0.5, and each of the four flags becomes 1.
        Assert.Equal((2, "2X", 0.5f, 1, 1, 1, 1), (BuildBackground.bombRange, Get<Text>("lblRange").text, BuildBackground.bombTimer,
            BuildBackground.bombTimerControl, BuildBackground.wallPassThrough, BuildBackground.bombPassThrough, BuildBackground.bombProof));
        Assert.All(new[] { "tglMultiBomb", "tglBombControl", "tglWallPass", "tglBombPass", "tglBombProof" }, t => Assert.True(Get<Toggle>(t).isOn));
        // With bomb control taken, the remote-blast button is shown at 0.75 scale on the left
        // side, the default when "controls" is unset.
        Assert.Equal(0.75f, Get<RectTransform>("btnBlastLeft").localScale.x);
        Assert.InRange(Column(Bomber), 9.9f, 10.1f);

        // through its own bomb, then unhurt by the blast, whose flame takes a power-up
        Do("tap");
        // Only one bomb exists, lying at the bomber's column near 10.
        Assert.Single(All("bomb(Clone)"));
        Do("swipe right", "wait 0.4", "swipe left", "wait 0.7", "release");
        // The bomber ends near column 9, left of the bomb at 10 and within its range of 2, so the
        // blast will reach it.
        Assert.InRange(Column(Bomber), 8.7f, 9.4f);
        // Column 12 is two cells right of the bomb at 10, the edge of range 2, so the flame
        // reaches this power-up.
        Place(behind.PowerRange, 12, 1);
        // With bombTimerControl set, the bomb waits for this button instead of going off by
        // itself.
        Do("click btnBlastLeft", "wait 0.5");
        Assert.Empty(All("bomb(Clone)"));
        // The bomber survives the blast because bombProof is 1.
        Assert.NotNull(Bomber);
        Assert.Empty(All("PowerRange(Clone)"));

        // two physics steps in one frame, before its destroy: taken once
        GameObject power = Place(behind.PowerRange, 12, 1);
        // Sending both trigger messages by hand acts like two physics callbacks before the Destroy
        // takes effect. Range going from 2 to 3X, not 4X, shows that the second callback is
        // ignored.
        power.SendMessage("OnTriggerEnter2D", Bomber.GetComponent<Collider2D>());
        power.SendMessage("OnTriggerStay2D", Bomber.GetComponent<Collider2D>());
        Assert.Equal("3X", Get<Text>("lblRange").text);
    }

    [Fact]
    public void TheRemoteBlastSetsOffEveryBombThatWaits()
    {
        // Set before ToLevel so the level starts with remote control and a 0.5 timer.
        BuildBackground.bombTimerControl = 1;
        BuildBackground.bombTimer = 0.5f;
        ToLevel();
        Quiet();
        // Do returns the screen text of its last command. With no bomb waiting, that text reports
        // the button as disabled.
        Assert.Contains("btnBlastLeft is disabled", Do("click btnBlastLeft"));
        Put(Bomber, 2, 1);
        Do("tap");
        Put(Bomber, 4, 1);
        Do("wait 0.5", "tap");
        // Column 8 is far from both bombs, at columns 2 and 4, so neither blast can reach the
        // bomber.
        Put(Bomber, 8, 1);
        Do("wait 4");
        // Both bombs still lie there after four seconds, since they wait for the button.
        Assert.Equal(2, All("bomb(Clone)").Length);
        Assert.True(Get<Button>("btnBlastLeft").interactable);

        Do("click btnBlastLeft");
        Assert.Empty(All("bomb(Clone)"));
        Assert.True(Plays("MainAudio", "blast"));
        // The press sets blastBomb, and it is cleared again once the bombs have gone off.
        Assert.False(BuildBackground.blastBomb);
        // After one short step, with no bomb left, the button turns non-interactable again.
        Do("wait 0.02");
        Assert.False(Get<Button>("btnBlastLeft").interactable);
    }

    [Fact]
    public void TheAdPowerAddsAMinuteShowsAnAdAndStopsTheBomber()
    {
        ToLevel();
        Quiet();
        // The ad power sits two cells right of the bomber, which reaches it during the 0.8-second
        // walk.
        Place(Behind.PowerAd, 3, 1);
        Do("swipe right", "wait 0.8");
        Assert.Empty(All("PowerAd(Clone)"));
        // 180 seconds at the stage's start plus 60. Less than a second has passed, so the clock
        // shown has not dropped.
        Assert.Equal("TIME 240", Get<Text>("txtTimer").text);
        // The stub's showInterstitial clears the ready flag, so false here means an ad was shown.
        Assert.False(Admob.Instance().isInterstitialReady());
        float stopped = Bomber.transform.position.x;
        Do("wait 0.5");
        // The bomber has not moved during the half second, although it was swiped to walk.
        Assert.Equal(stopped, Bomber.transform.position.x);
        Do("wait 0.6");
        // A new interstitial is loaded about a second after the ad.
        Assert.True(Admob.Instance().isInterstitialReady());

        Do("click tglPlayPauseLeft");
        // The stub closes the ad inside this call by firing onAdClosed, so the close handling has
        // already run by the next line. That handling un-pauses the game: the toggle is off and
        // timeScale is back to 1.
        AdManager.Instance.showFullScreenAd();
        Assert.False(Get<Toggle>("tglPlayPauseLeft").isOn);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheDoorWithEveryEnemyDeadLeadsToTheNextStage()
    {
        // Set as a static so the level uses it, and then checked below as the value saved for the
        // next stage.
        BuildBackground.bombRange = 2;
        ToLevel();
        // Enemies are parked far off the grid and kept alive, so the door first has to fail while
        // they live.
        Array.ForEach(Enemies, Park);
        GameObject doorWall = All(o => o.tag == "Door").Single();
        UnityEngine.Object.Destroy(doorWall);
        // 0.6 s covers the wall destroyer's 0.1 s plus 0.5 s, after which the door appears (see
        // the wall test in LevelTests).
        Do("wait 0.6");
        Vector3 door = All("door(Clone)").Single().transform.position;
        Bomber.transform.position = new Vector3(door.x, door.y, 0);
        Do("tap", "wait 1");
        // The bomb on the door goes off, but the stage stays 1 while any enemy lives.
        Assert.Empty(All("bomb(Clone)"));
        Assert.Equal(1, BuildBackground.stage);

        Array.ForEach(Enemies, e => UnityEngine.Object.Destroy(e));
        Do("wait 0.1");
        // The next stage is saved as 2, lives go from 3 to 4, and range 2 is kept.
        Assert.Equal((2, 4, 2), (PlayerPrefs.GetInt("stage"), PlayerPrefs.GetInt("lifeCount"), PlayerPrefs.GetInt("bombRange")));
        Assert.True(Plays("MainAudio", "stageover"));
        // At 4.8 s after the last enemy died the level scene is still open. By 5.0 s the
        // stage-info scene shows.
        Do("wait 4.8");
        Assert.Equal("Main", Engine.scene);
        Do("wait 0.2");
        Assert.Equal(("stageInfo", "STAGE 2"), (Engine.scene, Get<Text>("txtStageInfo").text));
        Do("wait 2");
        // After the two-second stage-info pause, the new level shows the saved stage, lives and
        // range.
        Assert.Equal(("STAGE 2", "LIFE 4", "2X"), (Get<Text>("txtStage").text, Get<Text>("txtLife").text, Get<Text>("lblRange").text));
    }

    [Fact]
    public void AnEnemyTouchCostsALifeAndTheStageStartsAgain()
    {
        PlayerPrefs.SetInt("lifeCount", 4);
        // The constructor has already started the host, so it is restarted here to read the new
        // lifeCount.
        Host.Start();
        ToLevel();
        Quiet();
        // A balloon is put on the bomber's own cell, (1, 1).
        Put(All("balloon(Clone)")[0], 1, 1);
        Do("wait 0.1");
        Assert.Null(Bomber);
        Assert.True(Plays("charDestroyer(Clone)", "bomberDies"));
        Do("wait 1");
        // One life is lost, from 4 to 3, and saved.
        Assert.Equal(3, PlayerPrefs.GetInt("lifeCount"));
        Assert.True(Plays("MainAudio", "gameover"));
        Do("wait 3");
        // The same stage starts again, not the next one.
        Assert.Equal(("stageInfo", "STAGE 1"), (Engine.scene, Get<Text>("txtStageInfo").text));
        Do("wait 2");
        Assert.Equal("LIFE 3", Get<Text>("txtLife").text);
    }

    [Fact]
    public void TheLastLifeEndsTheGameBackAtAMultipleOfFive()
    {
        // Stage 12 with one life left, so this death ends the game.
        PlayerPrefs.SetInt("stage", 12);
        PlayerPrefs.SetInt("lifeCount", 1);
        Host.Start();
        ToLevel();
        Quiet();
        Put(All("balloon(Clone)")[0], 1, 1);
        Do("wait 1.2");
        Assert.Equal("GAME OVER", Get<Text>("txtGameOver").text);
        Assert.Equal("set", Get<Animator>("panelGameOver").parameters["gameOver"]);
        // Stage 12 falls back to 10, the multiple of five below it, and lives are reset to 3.
        Assert.Equal((10, 3), (PlayerPrefs.GetInt("stage"), PlayerPrefs.GetInt("lifeCount")));
        Do("wait 3");
        // After game over, the game returns to stage selection, not stage info, showing the saved
        // stage 10.
        Assert.Equal(("stageSelection", "STAGE 10"), (Engine.scene, Get<Text>("stage").text));
    }

    [Fact]
    public void TimeUpCostsALife()
    {
        ToLevel();
        Quiet();
        // With ToLevel's two seconds counted, the 180-second clock shows 1 here and no message
        // yet.
        Do("wait 179.5");
        Assert.Equal(("TIME 1", ""), (Get<Text>("txtTimer").text, Get<Text>("txtGameOver").text));
        Do("wait 0.6");
        Assert.Equal("OPPS!! TIME UP!!", Get<Text>("txtGameOver").text);
        // Time up costs a life, like an enemy touch: from 3 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("lifeCount"));
        Do("wait 3");
        Assert.Equal("stageInfo", Engine.scene);
    }

    [Fact]
    public void PauseStopsTheClockTheEnemiesTheBomberAndTheMusic()
    {
        ToLevel();
        Quiet();
        // The pause comes right after the swipe, while the bomber is walking.
        Do("swipe right", "click tglPlayPauseLeft");
        (string timer, float bomber, float enemy) = (Get<Text>("txtTimer").text, Bomber.transform.position.x, Enemies[0].transform.position.x + Enemies[0].transform.position.y);
        Do("wait 2");
        Assert.Equal((timer, bomber, enemy), (Get<Text>("txtTimer").text, Bomber.transform.position.x, Enemies[0].transform.position.x + Enemies[0].transform.position.y));
        Assert.True(Get<AudioSource>("MainAudio").paused);

        // The swipe is given again after un-pausing. Waiting 1.1 s, more than a second, lets the
        // timer text change.
        Do("click tglPlayPauseLeft", "swipe right", "wait 1.1");
        Assert.NotEqual(timer, Get<Text>("txtTimer").text);
        Assert.NotEqual(bomber, Bomber.transform.position.x);
        Assert.True(Plays("MainAudio", "stageTheme"));
    }
}
