// Builds each scene's objects and templates in code, in place of the Unity scene and prefab files.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.Load after the old scene is cleared, so every GameObject made
/// here joins the new scene. Templates made with Prefab are taken back out, so only their
/// Instantiate copies ever appear.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Engine.Load indexes this table directly, so loading a name not registered here throws a
    /// KeyNotFoundException.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["splash"] = Splash;
        Engine.scenes["stageSelection"] = StageSelection;
        Engine.scenes["stageInfo"] = StageInfo;
        Engine.scenes["Main"] = MainScene;
    }

    /// <summary>
    /// Neither object has a RectTransform, so the splash screen lists no UI, only the scene line
    /// and the sound line.
    /// </summary>
    static void Splash()
    {
        new GameObject("splashScreen", typeof(splashScreen));
        new GameObject("AdManager", typeof(AdManager));
    }

    /// <summary>
    /// Every button's onClick is bound to a method of the one menu controller, so "click btnPlay"
    /// in the host calls btnPlayPressed. panelSettings, imgHelp2 and imgPrevious start at zero
    /// scale, which Host reports as hidden and refuses to click.
    /// </summary>
    static void StageSelection()
    {
        loadingScreenController menu = new GameObject("loadingScreenController", typeof(AudioSource), typeof(loadingScreenController)).GetComponent<loadingScreenController>();
        menu.GetComponent<AudioSource>().clip = new AudioClip("menuTheme");
        menu.stage = Label("stage");
        Switch("tglMusic", true);
        Switch("tglSFX", true);
        Switch("tglControls", false);
        Switch("tglReset", false);
        // An Animator makes the panel's parameters appear in its screen line.
        Ui("panelConfirmation", typeof(Animator));
        Ui("subPanelSettings", typeof(Animator));
        Ui("panelHelp", typeof(Animator));
        Hide(Ui("panelSettings"));
        Ui("imgHelp1");
        Hide(Ui("imgHelp2"));
        Press("imgNext", menu.btnNextPressed);
        // Press returns the Button, so its gameObject is what gets scaled to zero.
        Hide(Press("imgPrevious", menu.btnPreviousPressed).gameObject);
        Press("btnPlay", menu.btnPlayPressed);
        Press("btnSettings", menu.btnSettingsPressed);
        Press("btnClose", menu.btnClosedPressed);
        Press("btnHelp", menu.btnHelpPressed);
        Press("btnHelpClose", menu.btnHelpClosePressed);
        Press("btnRate", menu.btnRatePressed);
        Press("btnShare", menu.btnSharePressed);
        Press("btnExit", menu.btnExitPressed);
        Press("btnResetYes", menu.btnResetYesPressed);
        Press("btnResetCancel", menu.btnResetCancelPressed);
    }

    /// <summary>
    /// Only the label the stageInfo script writes and the music source on the same object.
    /// </summary>
    static void StageInfo()
    {
        stageInfo info = new GameObject("stageInfo", typeof(AudioSource), typeof(stageInfo)).GetComponent<stageInfo>();
        info.GetComponent<AudioSource>().clip = new AudioClip("stageInfoTheme");
        info.txtStageInfo = Label("txtStageInfo");
    }

    /// <summary>
    /// Templates are built before the fields that point at them. The door and powers exist before
    /// wallDestroyer gets them, and wallDestroyer exists before the wall templates are given it.
    /// The live objects and UI come after.
    /// </summary>
    static void MainScene()
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(BuildBackground));
        cam.transform.position = new Vector3(0, 0, -10);

        // In Prefab, true adds a trigger Collider2D, false adds an ordinary one, and null adds
        // none, as for the destroyer effects.
        GameObject door = Prefab("door", "Untagged", true, typeof(doorController));
        wallDestroyerController wallDestroyer = Prefab("WallDestroyer", "Untagged", null, typeof(wallDestroyerController)).GetComponent<wallDestroyerController>();
        wallDestroyer.home = door;
        wallDestroyer.PowerRange = Power("PowerRange");
        wallDestroyer.PowerMultiBomb = Power("PowerMultiBomb");
        wallDestroyer.PowerBombTimer = Power("PowerBombTimer");
        wallDestroyer.PowerWallPassThrough = Power("PowerWallPassThrough");
        wallDestroyer.PowerBombPassThrough = Power("PowerBombPassThrough");
        wallDestroyer.PowerBombProof = Power("PowerBombProof");
        wallDestroyer.PowerAd = Power("PowerAd");

        bombController bomb = Prefab("bomb", "bomb", true, typeof(AudioSource), typeof(bombController)).GetComponent<bombController>();
        bomb.GetComponent<AudioSource>().clip = new AudioClip("fuse");
        bomb.DestroyTime = 3;
        bomb.flameX = Prefab("flameX", "Flame", true, typeof(Rigidbody2D), typeof(flameController));
        bomb.flameY = Prefab("flameY", "Flame", true, typeof(Rigidbody2D), typeof(flameController));
        bomb.flameCenter = Prefab("flameCenter", "Flame", true, typeof(Rigidbody2D), typeof(flameController));

        GameObject enemyDestroyer = Prefab("enemyDestroyer", "Untagged", null, typeof(DestroyMe));
        // The five enemy templates share the Enemy tag, a trigger collider and one enemyDestroyer
        // template.
        GameObject[] enemies = new[] { "balloon", "dungli", "sherkhan", "octopus", "kabila" }.Select(name =>
        {
            GameObject enemy = Prefab(name, "Enemy", true, typeof(Rigidbody2D), typeof(enemyContoller));
            enemy.GetComponent<enemyContoller>().enemyDestroyer = enemyDestroyer;
            return enemy;
        }).ToArray();

        BuildBackground level = cam.GetComponent<BuildBackground>();
        level.block = Prefab("block", "Block", false);
        level.blockPlain = Prefab("blockPlain", "Block", false);
        level.wall = Prefab("wall", "Untagged", false, typeof(wallController));
        level.adWall = Prefab("adWall", "Untagged", false, typeof(wallController));
        // All four block templates get layer 8. Only wall and adWall carry wallController, so only
        // they receive the WallDestroyer template.
        foreach (GameObject block in new[] { level.block, level.blockPlain, level.wall, level.adWall })
        {
            block.layer = 8;
            if (block.GetComponent<wallController>() != null)
            {
                block.GetComponent<wallController>().WallDestroyer = wallDestroyer.gameObject;
            }
        }
        level.bomb = bomb.gameObject;
        (level.enemyBalloon, level.enemyDungli, level.enemySherkhan, level.enemyOctopus, level.enemyKabila) = (enemies[0], enemies[1], enemies[2], enemies[3], enemies[4]);
        level.txtTemp = Label("txtTemp");
        // txtTimer alone also has an Animator, so its parameters show in its screen line.
        level.txtTimer = Ui("txtTimer", typeof(Text), typeof(Animator)).GetComponent<Text>();
        level.txtStage = Label("txtStage");
        level.txtLife = Label("txtLife");

        // Unlike the enemies, the bomber is one live object handed to BuildBackground, not an
        // Instantiate template.
        GameObject bomber = new GameObject("bomber", typeof(Rigidbody2D), typeof(Collider2D), typeof(Animator), typeof(AudioSource), typeof(charController)) { tag = "Player" };
        bomber.GetComponent<AudioSource>().clip = new AudioClip("walk");
        // a little smaller than its cell, so that a bomber stopped short of a wall stands clear of the next row's flames
        bomber.GetComponent<Collider2D>().size = new Vector2(0.9f, 0.9f);
        level.bomber = bomber;

        // MainAudio holds two AudioSources. GetComponent<AudioSource> on it only ever returns the
        // first.
        GameObject mainAudio = new GameObject("MainAudio", typeof(AudioSource), typeof(AudioSource), typeof(audioController));
        audioController audio = mainAudio.GetComponent<audioController>();
        (audio.stageTheme, audio.doorFoundTheme, audio.blast, audio.powerup) = (new AudioClip("stageTheme"), new AudioClip("doorFoundTheme"), new AudioClip("blast"), new AudioClip("powerup"));
        (audio.allClear, audio.gameover, audio.stageover) = (new AudioClip("allClear"), new AudioClip("gameover"), new AudioClip("stageover"));

        Label("lblRange", "1X");
        foreach (string power in new[] { "tglMultiBomb", "tglBombControl", "tglWallPass", "tglBombPass", "tglBombProof" })
        {
            Switch(power, false);
        }
        // Both blast buttons call the same btnBlastPressed.
        blastButtonController blast = new GameObject("blastButtonController", typeof(blastButtonController)).GetComponent<blastButtonController>();
        blast.btnBlastLeft = Press("btnBlastLeft", blast.btnBlastPressed);
        blast.btnBlastRight = Press("btnBlastRight", blast.btnBlastPressed);
        // The pause toggles get no listener here. They reach charController only as RectTransforms
        // through Corner.
        Toggle pauseLeft = Switch("tglPlayPauseLeft", false), pauseRight = Switch("tglPlayPauseRight", false);
        Label("txtGameOver");
        Ui("panelGameOver", typeof(Animator));
        new GameObject("playPauseController", typeof(playPauseController));

        // the controls sit in the screen's corners, hidden until the level shows them
        charController player = bomber.GetComponent<charController>();
        player.bomb = bomb.gameObject;
        player.charDestroyer = Prefab("charDestroyer", "Untagged", null, typeof(AudioSource), typeof(charDestroyerController));
        player.charDestroyer.GetComponent<AudioSource>().clip = new AudioClip("bomberDies");
        player.myCam = cam.GetComponent<Camera>();
        // Corner centres each control in screen pixels, for example the left blast button at 120,
        // 120 and 160 pixels square. It then hides the control, so GetWorldCorners gives a
        // zero-size box until the scale is restored.
        player.btnBombLeft = Corner(blast.btnBlastLeft, 120, 120, 160);
        player.btnBombRight = Corner(blast.btnBlastRight, 1160, 120, 160);
        player.btnPauseLeft = Corner(pauseLeft, 60, 660, 80);
        player.btnPauseRight = Corner(pauseRight, 1220, 660, 80);
    }

    /// <summary>
    /// The new object joins the live scene, and Engine.Prefab then removes it. It is never updated
    /// or drawn and serves only as a template for Instantiate.
    /// </summary>
    static GameObject Prefab(string name, string tag, bool? trigger, params Type[] types)
    {
        GameObject template = Engine.Prefab(new GameObject(name, trigger == null ? types : types.Append(typeof(Collider2D)).ToArray()) { tag = tag });
        if (trigger == true)
        {
            template.GetComponent<Collider2D>().isTrigger = true;
        }
        return template;
    }

    static GameObject Power(string name) => Prefab(name, "Untagged", true, typeof(powerHandler));

    /// <summary>
    /// Including RectTransform makes the GameObject constructor build a RectTransform as its
    /// transform, which is what Host.Screen uses to pick out UI.
    /// </summary>
    static GameObject Ui(string name, params Type[] types) => new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());

    /// <summary>
    /// Zero scale is the only hiding used, and Host.Hidden checks for exactly this.
    /// </summary>
    static void Hide(GameObject ui) => ui.transform.localScale = new Vector3(0, 0, 0);

    static RectTransform Corner(Component control, float x, float y, float size)
    {
        RectTransform rect = control.GetComponent<RectTransform>();
        rect.position = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(size, size);
        Hide(control.gameObject);
        return rect;
    }

    static Text Label(string name, string text = "")
    {
        Text label = Ui(name, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Toggle Switch(string name, bool on)
    {
        Toggle toggle = Ui(name, typeof(Toggle)).GetComponent<Toggle>();
        toggle.isOn = on;
        return toggle;
    }

    static Button Press(string name, UnityAction action)
    {
        Button button = Ui(name, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }
}
