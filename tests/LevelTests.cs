/*
 * Xunit tests check the level that the Play base opens from stage selection. They cover its build
 * (block, wall and enemy counts, the hidden door, power-up and ad walls, and the UI side chosen by
 * the controls setting), bomber movement, bomb blasts and enemy walking. Each test drives the game
 * through Do commands or Host.Run frame steps. It then inspects Engine.Objects by clone name, tag
 * or layer, with positions measured in cells from BuildBackground's first block.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// Counts instantiated copies, whose names carry the "(Clone)" suffix.
    /// </summary>
    static int Count(string name) => All(name + "(Clone)").Length;

    /// <summary>
    /// Plain and ad walls are counted together as walls.
    /// </summary>
    static GameObject[] Walls => All(o => o.name == "wall(Clone)" || o.name == "adWall(Clone)");

    [Fact]
    public void TheStageOpensTwoSecondsAfterItsNumberAndTheClockRuns()
    {
        Do("click btnHelpClose", "click btnPlay", "wait 1.9");
        // 1.9 s after Play the stage number is still shown. By 2.1 s the level scene is open.
        Assert.Equal("stageInfo", Engine.scene);
        Do("wait 0.2");
        Assert.Equal("Main", Engine.scene);
        // 102 + 18 + 96 = 216 blocks of either kind.
        Assert.Equal(51 * 2 + 9 * 2 + 4 * 24, Count("block") + Count("blockPlain"));
        Assert.Equal(51, Walls.Length);
        // One wall hides the door and one hides the power-up.
        Assert.Single(Walls, w => w.tag == "Door");
        Assert.Single(Walls, w => w.tag == "Power");
        Assert.Equal(6, Walls.Count(w => w.tag == "Ad" && w.name == "adWall(Clone)"));
        Assert.Equal(8, All(o => o.tag == "Enemy").Length);
        // All 8 enemies of stage 1 are balloons.
        Assert.Equal(8, Count("balloon"));
        Assert.True(At(Bomber, 1, 1));
        Assert.Equal(("TIME 180", "STAGE 1", "LIFE 3"), (Get<Text>("txtTimer").text, Get<Text>("txtStage").text, Get<Text>("txtLife").text));
        // Without a saved "controls" value, the left pause toggle shows and the right one is
        // scaled to 0.
        Assert.Equal((1f, 0f), (Get<RectTransform>("tglPlayPauseLeft").localScale.x, Get<RectTransform>("tglPlayPauseRight").localScale.x));
        // The blast button is hidden until bomb control is owned.
        Assert.Equal(0f, Get<RectTransform>("btnBlastLeft").localScale.x);

        Do("wait 2");
        // Two seconds of play take the clock from 180 to 178.
        Assert.Equal("TIME 178", Get<Text>("txtTimer").text);
    }

    [Fact]
    public void SavedPowersAndTheChosenSideShowAndWallsStopAt110()
    {
        PlayerPrefs.SetInt("stage", 12);
        PlayerPrefs.SetInt("bombRange", 3);
        PlayerPrefs.SetFloat("bombTimer", 0.5f);
        foreach (string power in new[] { "bombTimerControl", "wallPassThrough", "bombPassThrough", "bombProof", "controls" })
        {
            // A saved "controls" value of 1 moves the buttons to the right side.
            PlayerPrefs.SetInt(power, 1);
        }
        // Restarted so that the new PlayerPrefs are read.
        Host.Start();
        ToLevel();
        // Stage 12 would give more walls, but the count stops at 110.
        Assert.Equal(110, Walls.Length);
        // 20 enemies in all.
        Assert.Equal(2 + 5 + 5 + 4 + 4, All(o => o.tag == "Enemy").Length);
        Assert.Equal("3X", Get<Text>("lblRange").text);
        Assert.All(new[] { "tglMultiBomb", "tglBombControl", "tglWallPass", "tglBombPass", "tglBombProof" }, t => Assert.True(Get<Toggle>(t).isOn));
        Assert.Equal((0.75f, 0f), (Get<RectTransform>("btnBlastRight").localScale.x, Get<RectTransform>("btnBlastLeft").localScale.x));
        Assert.Equal((1f, 0f), (Get<RectTransform>("tglPlayPauseRight").localScale.x, Get<RectTransform>("tglPlayPauseLeft").localScale.x));
    }

    [Fact]
    public void TheBomberWalksWhereSwipedUntilABlockAWallOrItsBombStopsIt()
    {
        ToLevel();
        Quiet();
        // A wall at column 6 stops the rightward walk at column 5.
        Place(Get<BuildBackground>("Main Camera").wall, 6, 1);
        // Down from row 1 gives no movement.
        Do("swipe down", "wait 0.3");
        Assert.True(At(Bomber, 1, 1));

        Do("swipe right", "wait 0.4");
        Assert.InRange(Column(Bomber), 2.1f, 2.4f);
        Assert.True(Plays("bomber", "walk"));
        Do("swipe up", "wait 0.3");
        // The up swipe leaves the bomber aligned on cell (2, 1).
        Assert.True(At(Bomber, 2, 1));

        Do("swipe right", "wait 2");
        // The walk stops just before the wall at 6.
        Assert.InRange(Column(Bomber), 4.95f, 5.1f);
        Do("tap");
        Assert.True(At(All("bomb(Clone)").Single(), 5, 1));
        Do("swipe left", "wait 0.5", "swipe right", "wait 0.5");
        // Without bomb-pass, the bomber returns only as far as column 4, stopped by its own bomb
        // at 5.
        Assert.InRange(Column(Bomber), 3.95f, 4.1f);
        Do("release");
        Assert.False(Plays("bomber", "walk"));

        Put(Bomber, 30, 1);
        Do("wait 1.5");
        // After 1.5 s the camera has followed the bomber far to the right, to within 0.1 on x.
        Assert.Equal(Bomber.transform.position.x, Get<Camera>("Main Camera").transform.position.x, 0.1f);
    }

    [Fact]
    public void ABombBlastsTheFirstWallsEnemiesTheBomberAndOtherBombsInReach()
    {
        BuildBackground.bombTimer = 0.5f;
        ToLevel();
        Quiet();
        GameObject near = Place(Get<BuildBackground>("Main Camera").wall, 3, 1), far = Place(Get<BuildBackground>("Main Camera").wall, 4, 1);
        Put(Bomber, 2, 1);
        Do("tap");
        float planted = Time.time;
        Do("tap");
        // A second tap on the same spot adds no bomb.
        Assert.Single(All("bomb(Clone)"));
        Put(Bomber, 1, 1);
        Do("wait 0.5", "bomb");
        // The "bomb" command plants a second bomb at (1, 1) after half a second.
        Assert.Equal(2, All("bomb(Clone)").Length);
        Put(Bomber, 1, 2);
        // The bomber moves off to (1, 2), next to the bomb at (1, 1). A balloon goes to (2, 1),
        // between the two bombs.
        Put(All("balloon(Clone)")[0], 2, 1);

        while (All("bomb(Clone)").Length == 2)
        {
            // Stepping one frame at a time finds the first blast to within a frame.
            Host.Run(1);
        }
        // The first bomb goes off about 3 s after it was planted, within 0.04 s.
        Assert.InRange(Time.time - planted, 2.96f, 3.04f);
        Assert.True(Plays("MainAudio", "blast"));
        // One blast of range 1 gives two horizontal flames, two vertical flames and a centre.
        Assert.Equal((2, 2, 1), (Count("flameX"), Count("flameY"), Count("flameCenter")));
        Do("wait 0.5");
        // Both bombs are gone half a second later, so the first blast set off the second.
        Assert.Empty(All("bomb(Clone)"));
        Assert.DoesNotContain(near, Engine.Objects);
        // The flame stops at the first wall, column 3, and spares the wall behind it.
        Assert.Contains(far, Engine.Objects);
        // 8 balloons become 7, with one enemyDestroyer for the dead one.
        Assert.Equal((7, 1), (Count("balloon"), Count("enemyDestroyer")));
        // The bomber at (1, 2) was within reach of the bomb at (1, 1).
        Assert.Null(Bomber);
        Assert.Single(All("charDestroyer(Clone)"));
    }

    [Fact]
    public void DestroyedWallsLeaveTheDoorThePowerUpAndTheAdPowerBehind()
    {
        ToLevel();
        Array.ForEach(All(o => o.tag == "Enemy"), Park);
        // One wall of each tag: door, power, ad and plain.
        GameObject[] walls = { Walls.Single(w => w.tag == "Door"), Walls.Single(w => w.tag == "Power"), Walls.First(w => w.tag == "Ad"), Walls.First(w => w.tag == "Wall") };
        Vector3[] places = walls.Select(w => w.transform.position).ToArray();
        foreach (GameObject wall in walls)
        {
            UnityEngine.Object.Destroy(wall);
        }
        Do("wait 0.1");
        // Each destroyed wall leaves a WallDestroyer for a while.
        Assert.Equal(4, Count("WallDestroyer"));
        Do("wait 0.5");
        // SingleOrDefault gives null where nothing lies on the wall's old position and throws
        // where two objects do.
        string[] left = places.Select(p => All(o => Vector3.Distance(o.transform.position, p) < 0.01f).SingleOrDefault()?.name).ToArray();
        // Door, range power-up and ad power appear where their walls stood, and the plain wall
        // leaves nothing.
        Assert.Equal(new[] { "door(Clone)", "PowerRange(Clone)", "PowerAd(Clone)", null }, left);
        Assert.True(Plays("MainAudio", "doorFoundTheme"));
    }

    [Fact]
    public void EnemiesTurnAtBlocksAndWallsAndDieInFlames()
    {
        ToLevel();
        // The bomber is parked so that no enemy touches it while they walk.
        Park(Bomber);
        GameObject[] enemies = All(o => o.tag == "Enemy");
        Vector3[] starts = enemies.Select(e => e.transform.position).ToArray();
        // Layer 8 holds the solid objects. Quiet elsewhere tells blocks apart by their "Block"
        // tag.
        GameObject[] solid = All(o => o.layer == 8);
        for (int frame = 0; frame < 150; frame++)
        {
            Host.Run(1);
            // Each frame, no enemy may come within 0.9 of a solid on both axes at once, which is
            // the larger of the x and y gaps.
            Assert.All(enemies, e => Assert.DoesNotContain(solid, s => Math.Max(Math.Abs(s.transform.position.x - e.transform.position.x), Math.Abs(s.transform.position.y - e.transform.position.y)) < 0.9f));
        }
        // At least one enemy has moved more than one unit from its start.
        Assert.Contains(enemies, e => Vector3.Distance(e.transform.position, starts[Array.IndexOf(enemies, e)]) > 1);

        Quiet();
        Put(Bomber, 2, 1);
        // 2.9 s is just under the bomb's three-second fuse.
        Do("tap", "wait 2.9");
        // (1, 2) lies diagonal to the bomb at (2, 1), outside the cross of range 1.
        Put(Bomber, 1, 2);
        foreach (GameObject enemy in enemies)
        {
            // All enemies are put on (3, 1), within the flame's reach.
            Put(enemy, 3, 1);
        }
        Do("wait 0.3");
        Assert.Empty(All(o => o.tag == "Enemy"));
        Assert.Equal(8, Count("enemyDestroyer"));
        Assert.True(Plays("MainAudio", "allClear"));
        // The bomber outside the cross survives.
        Assert.NotNull(Bomber);
    }
}
