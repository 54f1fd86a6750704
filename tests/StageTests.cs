/*
 * Checks the stage systems around the player in the loaded level: the HUD and its fades, hurt
 * protection and the dead zone, reload after death, camera shake and zoom, typed dialogue, story
 * triggers, sound triggers, helmets, scrolling scenery, visibility switches and the frame-rate
 * cap. C and UI are shorthands for the controller and its HUD, and Anim and Scene read an animator
 * by object name and the active scene's name.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StageTests : GameTest {
    static scrControl C => scrControl.Instance;
    static scrControlUI UI => C.ControlUI;
    static Animator Anim(string name) => Find(name).GetComponent<Animator>();
    static string Scene => SceneManager.GetActiveScene().name;

    static void Level() {
        Load("Level");
        Host.Frame();
    }

    [Fact]
    public void HudShowsCountsBarsFadesFaceAndQuits() {
        Level();
        var p = Player;
        var bt = Anim("BlackTransitor");
        Assert.Equal(("x3", "x0"), (UI.txtLifes.text, UI.txtNCasc.text));
        Assert.True(bt.GetBool("goWhite"));
        p.health = 60; p.Power = 20; p.Bullets = 150;
        Host.Frame();
        // The HUD copies the values one frame later; the bullet bar's maximum is the 300 bullets
        // the gun gives.
        Assert.Equal((60f, 20f, 150f, 300f), (UI.healthBar.value, UI.powerhBar.value, UI.BulletBar.value, UI.BulletBar.maxValue));

        UI.GoBlack = true;
        Host.Frame();
        // Each fade flag sets its animator bool and clears the opposite one.
        Assert.True(bt.GetBool("goBlack") && !bt.GetBool("goWhite"));
        p.TakeDamage(10);
        Run(2);
        Assert.True(Anim("ImgCatFace").GetBool("Hit"));
        p.Power = 100;
        Run(2);
        Assert.True(Anim("ImgCatFace").GetBool("MaxPower"));
        UI.getCasc = true;
        Host.Frame();
        Assert.True(Anim("PanelCasc").GetBool("TakeCasc"));

        UI.GoWhite = true;
        p.isDialog = true;
        Run(1, "escape");
        Assert.False(UI.GUI.activeSelf || Host.Quit);
        // Escape during dialogue hides the GUI, sets translucent and does not quit.
        Assert.True(bt.GetBool("goTranslucid") && !bt.GetBool("goWhite") && !bt.GetBool("goBlack"));
        UI.GoWhite = true;
        p.isDialog = false;
        Run(1, "escape");
        // Escape outside dialogue shows the GUI and quits.
        Assert.True(UI.GUI.activeSelf && Host.Quit);
        Assert.True(bt.GetBool("goWhite") && !bt.GetBool("goTranslucid"));
    }

    [Fact]
    public void HealthBarTurnsOrangeBelow50AndRedBelow35() {
        Level();
        // Sets health, lets the HUD update for a frame, and returns the green byte of the bar's
        // fill.
        byte Green(float health) {
            Player.health = health;
            Host.Frame();
            return ((Color32)UI.FillHealth.GetComponent<Image>().color).g;
        }
        // The limits are strict: 50 stays green at 250, 49.9 and 35 are orange at 162, and 34.9
        // turns red at 18.
        Assert.Equal(new byte[] { 250, 162, 162, 18 }, new[] { 50f, 49.9f, 35f, 34.9f }.Select(Green));
    }

    [Fact]
    public void HitHurtsAndProtectsThenTheDeadZoneKillsAndReloads() {
        Level();
        var p = Player;
        var mat = p.GetComponent<SpriteRenderer>().material;
        p.GetGun(1);
        p.TakeDamage(30);
        // A 30 hit gives 10 power and starts the blink at transparency 0.3, which ends after 150
        // frames.
        Assert.Equal((70f, 10f, .3f), (p.health, p.Power, mat.GetFloat("_Transparency")));
        Assert.True(p.isHurt && p.BeingHurt);
        Run(150);
        Assert.Equal(0f, mat.GetFloat("_Transparency"));

        p.Power = 95;
        Teleport(112, -3);
        Host.Frame();
        // The dead zone deals 100: 70 becomes -30, power 95 plus 10 is capped at 100, a life and
        // the gun are lost, and time slows to 0.3.
        Assert.Equal((-30f, 100f, 2, 0, .3f), (p.health, p.Power, C.Lives, p.Weapon, Time.timeScale));
        Run(83);
        Assert.True(Anim("BlackTransitor").GetBool("goBlack") && C.Music.volume < 1 && !p.isDead2);
        Anim("BlackTransitor").ResetTrigger("goBlack");
        Run(1);
        // isDead2 is set on the 84th frame, and resetting the trigger shows the fade is not asked
        // for again.
        Assert.True(p.isDead2 && !Anim("BlackTransitor").GetBool("goBlack"));
        Run(166);
        Assert.Same(p, Player);
        Run(1);
        Assert.NotSame(p, Player);
        // The reload comes 167 frames after isDead2, restores normal time and keeps the saved 2
        // lives.
        Assert.Equal(("Level", 1f, 2), (Scene, Time.timeScale, PlayerPrefs.GetInt("Lives", 3)));
    }

    [Fact]
    public void ProtectionBlocksHitsForThreeSecondsThenTheDeadZoneStrikesAgain() {
        Level();
        var p = Player;
        p.health = 1000;
        // With gravity off the player stays in the dead zone and is hit again when protection
        // ends.
        p.rb2d.gravityScale = 0;
        Teleport(113, -3);
        Host.Frame();
        Assert.Equal(900f, p.health);
        p.TakeDamage(10);
        Run(150);
        // During protection the hit of 10 is ignored, so health and power are unchanged.
        Assert.Equal((900f, 10f), (p.health, p.Power));
        Run(1);
        // On the 151st frame the dead zone hits again, taking 900 to 800.
        Assert.Equal(800f, p.health);
    }

    [Fact]
    public void ShakeZoomAndTargetFollowThePlayer() {
        Level();
        var vc = Find("vCam").GetComponent<CinemachineVirtualCamera>();
        var n = vc.GetComponent<CinemachineBasicMultiChannelPerlin>();
        var shake = Cam.GetComponent<scrCameraShake>();
        Assert.Equal((.5f, .5f, 6f), (n.m_AmplitudeGain, n.m_FrequencyGain, vc.m_Lens.OrthographicSize));
        shake.ShakeAmplitude = .2f;
        shake.DoShakeCam = true;
        Run(16);
        // The shake lasts 16 frames at amplitude 0.2 and frequency 40, then goes back to 0.5 and
        // 0.5.
        Assert.Equal((.2f, 40f), (n.m_AmplitudeGain, n.m_FrequencyGain));
        Run(1);
        Assert.Equal((.5f, .5f), (n.m_AmplitudeGain, n.m_FrequencyGain));

        Find("CamZoom").transform.position = new Vector3(0, 0, -8);
        Teleport(25, 1);
        Host.Frame();
        var t = Find("CamTarget").transform.position;
        // A zoom object at depth -8 gives lens size 8, and the target sits at x 26 and y 5 for a
        // player at 25.
        Assert.Equal((8f, 26f, 5f), (vc.m_Lens.OrthographicSize, t.x, t.y));
    }

    [Fact]
    public void DialogueTypesItsLinesThenFreesThePlayer() {
        Level();
        var p = Player;
        var dm = C.DManager;
        var lines = Find("Dialog1").GetComponent<DialogTrigger>().sentences;
        new GameObject("s") { tag = "SpawnedEnemies" };
        new GameObject("g") { tag = "GunshotEnemy" };
        Teleport(64, 1);
        Host.Frame();
        float x = p.transform.position.x;
        Run(10, "Horizontal=1");
        // Entering the dialogue clears spawned enemies and enemy shots, freezes enemies and lowers
        // music.
        Assert.Empty(GameObject.FindGameObjectsWithTag("SpawnedEnemies").Concat(GameObject.FindGameObjectsWithTag("GunshotEnemy")));
        Assert.True(p.isDialog && !scrEnemy.isActive && C.Music.volume < 1);
        Assert.Equal(x, p.transform.position.x);
        Assert.Same(lines, dm.sentences);
        Assert.Equal(("Cat", "Sarge", "CatTalk", "SoldierTalk"),
            (dm.TextNameL.text, dm.TextNameR.text, dm.SpkLanim.runtimeAnimatorController.name, dm.SpkRanim.runtimeAnimatorController.name));

        Run(88);
        Assert.False(dm.CanvasDialogue.activeSelf);
        Run(2);
        Assert.True(dm.CanvasDialogue.activeSelf);
        // The canvas appears between 88 and 90 frames in, and typing starts with one letter.
        Assert.Equal("H", dm.TextDisplay.text);
        Assert.True(dm.NameR.activeSelf && !dm.NameL.activeSelf && C.Voice.isPlaying);
        Assert.Same(dm.audioVoices[1], C.Voice.clip);
        // The speaker on the right talks and the left portrait dims to green 155.
        Assert.Equal(155, ((Color32)dm.sprL.color).g);
        Host.Frame();
        Assert.True(dm.SpkRanim.GetBool("TALK") && dm.SpkLanim.GetBool("IDLE") && !dm.SpkLanim.GetBool("TALK"));
        Run(3);
        Assert.Equal("Hal", dm.TextDisplay.text);
        Run(6, "Fire1");
        // Holding Fire1 neither skips nor closes the line; the text only grows.
        Assert.Equal("Halt, ca", dm.TextDisplay.text);
        Run(4);
        Assert.True(dm.NextButton.activeSelf);
        // When the line is done, the next button appears and is selected, so Submit presses it.
        Assert.Same(dm.NextButton, EventSystem.current.currentSelectedGameObject);

        Run(1, "Submit");
        Assert.Equal((1, "M"), (dm.index, dm.TextDisplay.text));
        Assert.True(dm.NameL.activeSelf && !dm.NextButton.activeSelf);
        Assert.Equal(155, ((Color32)dm.sprR.color).g);
        Assert.Same(dm.audioVoices[0], C.Voice.clip);
        Run(20);
        Run(1, "Submit");
        Assert.False(dm.CanvasDialogue.activeSelf || p.isDialog);
        Assert.True(Find("Dialog1") == null);
        Assert.Same(C.BGMclip[1], C.Music.clip);
        Run(10, "Horizontal=1");
        // The last Submit closes the dialogue, removes the trigger, plays the second track and
        // frees the player.
        Assert.True(p.transform.position.x > x && C.Music.volume > .1f);
    }

    [Fact]
    public void UsedTriggersPlayMusicReleaseEnemiesOrGoToMenu() {
        Level();
        Find("Dialog1").GetComponent<DialogTrigger>().numberToStory = 1;
        Teleport(64, 1);
        Host.Frame();
        Assert.False(C.Music.isPlaying);
        Object.Destroy(Find("Dialog1"));
        Host.Frame();
        // With numberToStory 1, removing the entered trigger starts the first track, fades from
        // white and releases enemies.
        Assert.True(C.Music.isPlaying && UI.GoWhite && scrEnemy.isActive);
        Assert.Same(C.BGMclip[0], C.Music.clip);

        Teleport(122, 1);
        Host.Frame();
        Object.Destroy(Find("Dialog2"));
        Run(150);
        Assert.Equal("Level", Scene);
        Run(1);
        // Removing the second trigger after entering it loads Menu 151 frames later.
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void TriggerDestroyedUnenteredOnlyAsksForWhite() {
        Level();
        C.ActivedEnemies(false);
        Object.Destroy(Find("Dialog2"));
        Host.Frame();
        // A trigger removed without being entered only asks for white; enemies stay frozen and the
        // scene stays.
        Assert.True(UI.GoWhite && !scrEnemy.isActive);
        Run(160);
        Assert.Equal("Level", Scene);
    }

    [Fact]
    public void PlayerEventsAndZonesPlaySounds() {
        Level();
        var clips = Player.GetComponent<scrPlayerSound>().SoundClip;
        string[] events = { "Hurt", "Fush", "Dead", "Throw" };
        for (int i = 0; i < 4; i++) {
            // Fifty-one frames pass before each event, so the previous sound is not still playing
            // when the next check runs.
            Run(51);
            Player.gameObject.SendMessage("Sound" + events[i]);
            Assert.True(C.SE.isPlaying);
            Assert.Same(clips[i], C.SE.clip);
        }

        var bell = Find("SoundTrigger");
        Teleport(5, 1);
        Host.Frame();
        Assert.True(bell.GetComponent<AudioSource>().isPlaying);
        // The bell plays once and removes its collider so it cannot fire again.
        Assert.Null(bell.GetComponent<BoxCollider2D>());
        Run(49);
        Assert.NotNull(Find("SoundTrigger"));
        Run(1);
        // It removes itself 50 frames after being rung.
        Assert.Null(Find("SoundTrigger"));

        Teleport(38, 1);
        Host.Frame();
        Assert.True(C.Music.isPlaying);
        Assert.Equal("Zone", C.Music.clip.name);
    }

    [Fact]
    public void HelmetsAreTakenOrLostOffScreen() {
        Level();
        Teleport(8, 1);
        Host.Frame();
        Assert.Null(Find("Helmet"));
        // Taking the helmet counts it and plays Casc on the UI source; the HUD shows x1 one frame
        // later.
        Assert.Equal((1, "Casc"), (C.NCascs, C.UI.clip.name));
        Assert.True(C.UI.isPlaying);
        Host.Frame();
        Assert.Equal("x1", UI.txtNCasc.text);
        Assert.True(Anim("PanelCasc").GetBool("TakeCasc"));

        var casco = Object.Instantiate(Find("Soldier").GetComponent<scrEnemySoldier>().objCasco, new Vector3(12, 1), Quaternion.identity);
        Run(2);
        Teleport(40, 1);
        Run(2);
        Assert.True(casco == null);
        // A helmet left off screen is removed without being counted.
        Assert.Equal(1, C.NCascs);
    }

    [Fact]
    public void SceneryScrollsAnimatesHidesDestroysAndCapsFrameRate() {
        Level();
        var sky = Find("Sky");
        var offset = sky.GetComponent<SpriteRenderer>().material;
        Assert.Equal(.001f, offset.mainTextureOffset.x, 5);
        Set(sky.GetComponent<scrScroller>(), "pos", .9995f);
        Host.Frame();
        // The offset moves 0.001 a frame and wraps at 1: 0.9995 plus 0.001 gives 0.0005.
        Assert.Equal(.0005f, offset.mainTextureOffset.x, 4);
        sky.GetComponent<scrScroller>().vertical = true;
        Host.Frame();
        // When switched to vertical, x is reset to 0 and y continues the same position: 0.0005
        // plus 0.001 gives 0.0015.
        Assert.Equal((0f, .0015f), (offset.mainTextureOffset.x, (float)System.Math.Round(offset.mainTextureOffset.y, 4)));
        Assert.Equal(2, Anim("Lamp").GetInteger("numAnim"));

        var edge = Find("Platform").GetComponent<EdgeCollider2D>();
        var seen = Find("Soldier").GetComponent<scrOnCamera>();
        Assert.False(seen.onCamera);
        Teleport(104, 1);
        Host.Frame();
        Teleport(15, 1);
        Host.Frame();
        Assert.False(edge.enabled);
        Assert.True(seen.onCamera);
        Teleport(104, 1);
        Host.Frame();
        // The platform edge is on only near x 104, while onCamera stays true once the soldier has
        // been seen.
        Assert.True(edge.enabled && seen.onCamera);

        var spark = Object.Instantiate(Player.boxCollider.GetComponent<scrBoxColider>().PSSpark, Vector3.zero, Quaternion.identity);
        Run(15);
        Assert.False(spark == null);
        Run(1);
        // A spark lasts 15 frames and is gone on the 16th.
        Assert.True(spark == null);

        Assert.Equal(60, Application.targetFrameRate);
        Application.targetFrameRate = 120;
        Host.Frame();
        // Any other frame rate is set back to 60 within one frame.
        Assert.Equal(60, Application.targetFrameRate);
    }
}
