/*
 * Registers two scene builders with Host and, when a scene loads, creates every object, component
 * and reference in code rather than from scene files. BuildLevel first makes templates through
 * Host.Prefab (effects, shots, hitboxes, helmet, thrown lemon, both enemy kinds). It then builds
 * the controller with HUD and dialogue canvas, the player, the camera rig, the scenery and the
 * zones along the route, handing the templates to the scripts' fields. Small helpers give each
 * collider, body, sprite and sound in one call, and local functions let one setup serve both a
 * template and a placed copy. Register must run before any scene loads.
 */
using System;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes in code, as the editor's scene files would: Menu (build index 0) and
/// Level (1). Ground top is y 0, the camera sits at y 4 with orthographic size 6 (from CamZoom's
/// z), so it sees y -2..10 and 10.7 either side. Walking right from x 0 the Level meets:
/// SoundTrigger 5, Helmet 8, Lamp 12, Soldier 20, ItemGun 30, MusicZone 38, EnemyAir 50,
/// SpawnOn 58, Dialog1 64 (story 2), StopCam 72, SpawnOff 80, Barrels 82..83 (1 high), Lemon 94,
/// Platform 100 (y 2.5), the pit 110..114 with DeadZone, Dialog2 122 (story 3); walls at -12, 134.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: Host gives each scene the index of its registration, so swapping these two
    /// calls swaps the build indices, and registering a name again drops the earlier entry and
    /// appends the new one at the end.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Menu", BuildMenu);
        Host.AddScene("Level", BuildLevel);
    }

    /// <summary>A field, public or private, declared on the type or a base type.</summary>
    public static FieldInfo Field(Type type, string name)
    {
        // Walks from the given type up through each BaseType, because GetField with these flags
        // does not return private fields declared on a base class. The first match wins, so a
        // field on the derived type hides a same-named one further up. Returns null when no type
        // in the chain has the name, and at once when type is null.
        for (; type != null; type = type.BaseType)
        {
            FieldInfo f = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            if (f != null) return f;
        }
        return null;
    }

    //--------------------------------------------------------------------------
    #region helpers
    static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = null, float z = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        // The parent is set before the position, so x, y and z are local to the parent: a child at
        // (0, -1) under the player at (0, 1) ends at world y 0.
        g.transform.localPosition = new Vector3(x, y, z);
        // Left untagged when tag is null.
        if (tag != null) g.tag = tag;
        return g;
    }

    static T UI<T>(string name, GameObject parent) where T : Component, new()
    {
        // Each UI element is a bare object at the parent's origin with only T added; no size or
        // layout is given.
        return Obj(name, 0, 0, parent).AddComponent<T>();
    }

    static BoxCollider2D Box(GameObject g, float w, float h, bool trigger = false)
    {
        // Several calls on one object stack colliders, as Helmet and Lemon do to get a solid box
        // plus a larger trigger around it.
        BoxCollider2D b = g.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    static Rigidbody2D Body(GameObject g, float mass, float gravity, bool freeze = true)
    {
        Rigidbody2D rb = g.AddComponent<Rigidbody2D>();
        rb.mass = mass;
        // gravity scales the world's gravity, so 0 leaves the body with no pull at all; freeze
        // false lets the helmet and thrown lemon rotate.
        rb.gravityScale = gravity;
        rb.freezeRotation = freeze;
        return rb;
    }

    static SpriteRenderer Sprite(GameObject g, float w = 1, float h = 1)
    {
        SpriteRenderer s = g.AddComponent<SpriteRenderer>();
        // No sprite image is assigned; only the drawn size is set.
        s.size = new Vector2(w, h);
        return s;
    }

    static AudioClip Clip(string name, float seconds = 1)
    {
        // Silent mono clips at 1000 samples per second, so the sample count carries the length:
        // Clip("Shot", .2f) gives 200 samples, 0.2 s, and the int cast truncates, so 0.0015 s
        // gives 1 sample.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    static AudioClip[] Clips(params string[] names)
    {
        // Each name gets Clip's default length of one second.
        return Array.ConvertAll(names, n => Clip(n));
    }

    static AudioSource Source(GameObject g, AudioClip clip = null)
    {
        // Every call adds another AudioSource, so an object can carry several that differ only by
        // the order they were added.
        AudioSource s = g.AddComponent<AudioSource>();
        s.clip = clip;
        return s;
    }

    /// <summary>A static trigger from y -1 up to 9: the player meets it at any height.</summary>
    static GameObject Zone(string name, float x)
    {
        GameObject g = Obj(name, x, 4);
        Box(g, 1, 10, true);
        return g;
    }

    static GameObject Wall(string name, float x, float y, float w, float h, int layer = 0)
    {
        GameObject g = Obj(name, x, y);
        Box(g, w, h);
        // Layer 8 is the only bit in the ground mask that BuildLevel hands out as whatIsGround, so
        // only walls built with layer 8 count as floor; WallL and WallR keep layer 0.
        g.layer = layer;
        return g;
    }
    #endregion

    //--------------------------------------------------------------------------
    static void BuildMenu()
    {
        GameObject black = Obj("BlackTransitor");
        black.AddComponent<Image>();
        black.AddComponent<Animator>();
        GameObject es = Obj("EventSystem");
        es.AddComponent<EventSystem>();
        // Canvas is a bare parent object; it gets no component of its own.
        Button start = UI<Button>("BtnStart", Obj("Canvas"));

        GameObject m = Obj("MainMenu");
        scrMainMenu menu = m.AddComponent<scrMainMenu>();
        Source(m, Clip("MenuSelect"));
        // Select sound first, 60-second theme second; the two sources are told apart only by this
        // order.
        Source(m, Clip("MenuTheme", 60));
        menu.btnStart = start;
        // Must match the name Register gives the second scene.
        menu.levelName = "Level";
        menu.blackTransitor = black;
        menu.EventSystem = es;
        // Added after the menu's fields are set, so pressing BtnStart calls ChangeScene on a fully
        // wired menu.
        start.onClick.AddListener(menu.ChangeScene);
    }

    //--------------------------------------------------------------------------
    static void BuildLevel()
    {
        // Only bit 8 set, value 256, matching the layer given to Ground, Ground2, Barrels and
        // Platform.
        LayerMask ground = 1 << 8;
        // One array shared by the dialogue manager and every DialogTrigger.
        AudioClip[] voices = Clips("Voice0", "Voice1", "Voice2", "Voice3", "Voice4", "Voice5");

        /**PREFABS**/
        GameObject Fx(string name, float life)
        {
            // Host.Prefab objects are assets: the frame loop never updates them and a scene load
            // never removes them, so they serve only as templates.
            GameObject g = Host.Prefab(name);
            g.AddComponent<scrDestroyobj>().TimeToDestroy = life;
            return g;
        }
        GameObject Shot(string name)
        {
            GameObject g = Host.Prefab(name);
            // Mass 1 with gravity 0: a shot keeps a straight line at whatever velocity it is
            // given.
            Body(g, 1, 0);
            // Trigger, so shots report overlaps instead of bouncing off what they hit.
            Box(g, .4f, .2f, true);
            Sprite(g, .4f, .2f);
            return g;
        }
        GameObject spark = Fx("Spark", .3f), blood = Fx("Blood", 1), smoke = Fx("Smoke", 1);

        GameObject bullet = Shot("Bullet");
        scrBullet sb = bullet.AddComponent<scrBullet>();
        sb.Bulletclip = Clip("Shot", .2f);
        sb.PSSpark = spark;

        GameObject eBullet = Shot("EnemyBullet");
        // Set on the template, and Host's cloning copies the tag, so every enemy shot carries
        // GunshotEnemy.
        eBullet.tag = "GunshotEnemy";
        eBullet.AddComponent<scrBulletEnemy>();

        GameObject punch = Host.Prefab("PunchBox");
        Box(punch, 1.2f, 1.2f, true);
        scrBoxColider bc = punch.AddComponent<scrBoxColider>();
        bc.clipSounds = Clips("Punch1", "Punch2", "Punch3");
        bc.PSSpark = spark;

        GameObject eHit = Host.Prefab("EnemyHitbox");
        Box(eHit, 1.5f, 1.5f, true);
        eHit.AddComponent<scrEnemyBoxCol>();

        // Light bodies, so the scripts' small forces (0.07 up, 0.1 throw) give a visible hop.
        AudioClip cascClip = Clip("Casc", .5f);
        // Serves both the Casco template and the loose helmet at x 8, so both get the same
        // cascClip; the solid .6 box carries it and the 1 by 1 trigger surrounds it.
        GameObject Helmet(GameObject h)
        {
            Body(h, .0002f, 1, false);
            Box(h, .6f, .6f);
            Box(h, 1, 1, true);
            Sprite(h, .6f, .6f);
            h.AddComponent<scrCascos>().CascClip = cascClip;
            return h;
        }
        GameObject casco = Helmet(Host.Prefab("Casco"));

        GameObject thrown = Host.Prefab("LemonThrow");
        // Mass 2, ten thousand times the helmet's .0002, and left free to rotate.
        Body(thrown, 2, 1, false);
        Box(thrown, .5f, .5f);
        Sprite(thrown, .5f, .5f);
        thrown.AddComponent<scrDestroyobj>().TimeToDestroy = 2;

        // Serves both the SpawnSoldier template and the placed Soldier, so a change here affects
        // both.
        GameObject Soldier(GameObject s)
        {
            s.tag = "Enemies";
            Body(s, .0005f, 5);
            Box(s, 1, 2);
            Sprite(s, 1, 2);
            s.AddComponent<Animator>();
            s.AddComponent<scrOnCamera>();
            scrEnemySoldier e = s.AddComponent<scrEnemySoldier>();
            // A child trigger 3 wide by 2 high centred on the soldier, reaching 1.5 either side,
            // tagged TriggerToThrow.
            Box(Obj("TrigertoThrow", 0, 0, s, "TriggerToThrow"), 3, 2, true);
            // Local y -1 is the bottom of the 2-high box, so with the soldier at y 1 the point
            // lies on the ground top at y 0.
            e.groundPoints = new[] { Obj("GroundPoint", 0, -1, s).transform };
            e.firePoint = Obj("FirePoint", .8f, .3f, s).transform;
            e.pointboxColider = Obj("HitPoint", 1, 0, s);
            e.objBulletEnemy = eBullet;
            e.whatIsGround = ground;
            // boxCollider gets the EnemyHitbox template, not a collider on the soldier; objCasco
            // below likewise gets the helmet template.
            e.boxCollider = eHit;
            e.PSBlood = blood;
            e.objCasco = casco;
            return s;
        }

        // Children in the order the script reads them: 0 Animation, 1 Shadow, 2 FirePoint.
        GameObject Air(GameObject a)
        {
            a.tag = "Enemies";
            // Mass 1 and gravity 0, so it holds its height.
            Body(a, 1, 0);
            Box(a, 1, 1);
            EdgeCollider2D sight = a.AddComponent<EdgeCollider2D>();
            // For EnemyAir at (50, 2) the edge runs from world (46, -6) to (54, 3), crossing the
            // ground top y 0 near x 51.3.
            sight.points = new[] { new Vector2(-4, -8), new Vector2(4, 1) };
            sight.isTrigger = true;
            scrEnemyAir e = a.AddComponent<scrEnemyAir>();
            GameObject anim = Obj("Animation", 0, 0, a);
            Sprite(anim, 1.5f, 1);
            anim.AddComponent<Animator>();
            anim.AddComponent<scrOnCamera>();
            // A child of Animation rather than of the enemy, so the enemy's own children stay
            // Animation, Shadow, FirePoint in that order.
            Obj("Particle System", 0, -.5f, anim);
            Obj("Shadow", 0, -1, a);
            Obj("FirePoint", .8f, -.4f, a);
            e.objBulletEnemy = eBullet;
            e.PSSmoke = smoke;
            return a;
        }
        // Index 0 is the soldier template, 1 the air template; both spawn zones get this same
        // array.
        GameObject[] spawnable = { Soldier(Host.Prefab("SpawnSoldier")), Air(Host.Prefab("SpawnAir")) };

        /**GAME CONTROLLER, HUD AND DIALOGUE CANVAS**/
        GameObject gc = Obj("GameController", 0, 0, null, "GameController");
        scrControl control = gc.AddComponent<scrControl>();
        scrControlUI ui = gc.AddComponent<scrControlUI>();
        DialogManager dm = gc.AddComponent<DialogManager>();
        // Added with enabled false, so Host's frame loop skips its Start and Update until it is
        // enabled.
        gc.AddComponent<scrSpawner>().enabled = false;
        gc.AddComponent<scrMaxFrameRate>();
        // These four sources have no clip and differ only by the order added.
        for (int i = 0; i < 4; i++) Source(gc); // Music, Voice, SE, UI
        // Index 0 Stage, index 1 Battle, each 60 s long.
        control.BGMclip = new[] { Clip("Stage", 60), Clip("Battle", 60) };
        control.SEclip = Clip("SE");

        GameObject hud = Obj("HUD", 0, 0, gc);
        // A separate object from the menu's transitor; it sits under HUD and is also handed to the
        // dialogue manager as BlackTransition below.
        GameObject black = Obj("BlackTransitor", 0, 0, hud);
        black.AddComponent<Image>();
        black.AddComponent<Animator>();
        GameObject gui = Obj("GUI", 0, 0, hud);
        // The cat face is kept in no field here.
        UI<Image>("ImgCatFace", gui).gameObject.AddComponent<Animator>();
        GameObject panel = Obj("PanelCasc", 0, 0, gui);
        panel.AddComponent<Animator>();
        ui.CanvasGUI = hud;
        ui.GUI = gui;
        ui.txtNCasc = UI<TextMeshProUGUI>("TxtCasc", panel);
        ui.txtLifes = UI<TextMeshProUGUI>("TxtLifes", gui);
        ui.healthBar = UI<Slider>("HealthBar", gui);
        // FillHealth is a child of the health bar's object, not of GUI.
        ui.FillHealth = UI<Image>("FillHealth", ui.healthBar.gameObject).gameObject;
        ui.powerhBar = UI<Slider>("PowerBar", gui);
        ui.BulletBar = UI<Slider>("BulletBar", gui);

        GameObject canvas = Obj("CanvasDialogue", 0, 0, gc);
        dm.CanvasDialogue = canvas;
        dm.BlackTransition = black;
        (dm.SpeakerL = UI<Image>("SpeakerL", canvas).gameObject).AddComponent<Animator>();
        (dm.SpeakerR = UI<Image>("SpeakerR", canvas).gameObject).AddComponent<Animator>();
        // Each label is kept twice: the Text component in TextNameL or TextNameR, its object in
        // NameL or NameR.
        dm.NameL = (dm.TextNameL = UI<Text>("NameL", canvas)).gameObject;
        dm.NameR = (dm.TextNameR = UI<Text>("NameR", canvas)).gameObject;
        dm.TextDisplay = UI<TextMeshProUGUI>("TextDisplay", canvas);
        Button next = UI<Button>("NextButton", canvas);
        // The click calls NextSentence on this same dialogue manager.
        next.onClick.AddListener(dm.NextSentence);
        dm.NextButton = next.gameObject;
        dm.audioVoices = voices;
        // Deactivated only after every child and listener is set, and since it is inactive when
        // the build ends, the load's awake pass skips the canvas and everything under it.
        canvas.SetActive(false);

        Obj("EventSystem").AddComponent<EventSystem>();

        /**PLAYER**/
        GameObject pl = Obj("Player", 0, 1, null, "Player");
        Body(pl, 2, 4);
        Box(pl, 1, 2);
        pl.AddComponent<Animator>();
        Sprite(pl, 1, 2);
        scrPlayerMovement pm = pl.AddComponent<scrPlayerMovement>();
        srcWeapon weapon = pl.AddComponent<srcWeapon>();
        pl.AddComponent<scrPlayerSound>().SoundClip = Clips("Hurt", "Fush", "Dead", "Throw");
        (pm.objLegs = Obj("Legs", 0, -.5f, pl)).AddComponent<Animator>();
        // Two feet at x -.4 and .4 under the 1-wide box; at local y -1 with the player at y 1 they
        // sit on the ground top y 0.
        pm.groundPoints = new[] { Obj("GroundPointL", -.4f, -1, pl).transform, Obj("GroundPointR", .4f, -1, pl).transform };
        pm.pointboxColider = Obj("PunchPoint", .8f, .2f, pl);
        weapon.firePoint = Obj("FirePoint", .8f, .3f, pl).transform;
        weapon.objBullet = bullet;
        // boxCollider gets the PunchBox template.
        pm.boxCollider = punch;
        pm.whatIsGround = ground;
        pm.health = 100;

        /**CAMERA**/
        GameObject target = Obj("CamTarget", 1, 5);
        target.AddComponent<scrTargetCam>();
        // z -10 puts the virtual camera in front of the sprites at z 0; MainCamera below takes the
        // same (1, 4, -10).
        GameObject vc = Obj("vCam", 1, 4, null, "vCam", -10);
        CinemachineVirtualCamera vcam = vc.AddComponent<CinemachineVirtualCamera>();
        vcam.m_Lens.OrthographicSize = 6;
        vcam.Follow = target.transform;
        vc.AddComponent<CinemachineTrackedDolly>().m_AutoDolly.m_Enabled = true;
        vc.AddComponent<CinemachineBasicMultiChannelPerlin>();
        GameObject cam = Obj("MainCamera", 1, 4, null, "MainCamera", -10);
        cam.AddComponent<srcCameraFollow>();
        cam.AddComponent<scrCameraShake>().VirtualCamera = vcam;
        Obj("CamZoom", 0, 0, null, null, -6).AddComponent<scrCamZoom>();
        // A child of MainCamera, so it moves with it; 22 by 12 covers the 21.4 by 12 view with .3
        // to spare on each side.
        GameObject sky = Obj("Sky", 0, 0, cam);
        Sprite(sky, 22, 12);
        sky.AddComponent<scrScroller>().speed = .05f;

        /**SCENERY**/
        Wall("Ground", 49, -1, 122, 2, 8);
        // Ground spans x -12 to 110 (centre 49, width 122) and Ground2 x 114 to 134 (centre 124,
        // width 20), both with top y 0; the 4-unit gap between them is the pit.
        Wall("Ground2", 124, -1, 20, 2, 8);
        // WallL covers x -13 to -12 and WallR 134 to 135, each y -2 to 12 (centre 5, height 14).
        Wall("WallL", -12.5f, 5, 1, 14);
        Wall("WallR", 134.5f, 5, 1, 14);
        GameObject lamp = Obj("Lamp", 12, 2);
        Sprite(lamp, 1, 2);
        lamp.AddComponent<Animator>();
        lamp.AddComponent<scrDecorativeNum>().NumAnim = 2;
        GameObject platform = Obj("Platform", 100, 2.5f);
        // Layer 8 puts the platform in the ground mask.
        platform.layer = 8;
        // A line, not a box: world (98, 2.4) to (102, 2.6), rising .2 across its 4-unit width.
        platform.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-2, -.1f), new Vector2(2, .1f) };
        Sprite(platform, 4, .4f);
        platform.AddComponent<scrHideRender>();

        /**ALONG THE WAY**/
        GameObject sound = Zone("SoundTrigger", 5);
        Source(sound, Clip("Bell"));
        sound.AddComponent<scrTriggerSound>();

        // At y .3 its .6 solid box reaches down to y 0, so it starts resting on the ground;
        // Soldier at y 1 does the same with its 2-high box.
        Helmet(Obj("Helmet", 8, .3f));
        Soldier(Obj("Soldier", 20, 1));

        GameObject gun = Obj("ItemGun", 30, .5f);
        // Centred at y .5, so the 1 by 1 trigger spans y 0 to 1.
        Box(gun, 1, 1, true);
        Sprite(gun);
        gun.AddComponent<scrItemGun>();

        Zone("MusicZone", 38).AddComponent<scrChangeMusic>().newMusic = Clip("Zone", 60);
        Air(Obj("EnemyAir", 50, 2));

        RuntimeAnimatorController catTalk = new RuntimeAnimatorController { name = "CatTalk" };
        // Name-only controllers made in code; every dialogue trigger shares these two.
        RuntimeAnimatorController soldierTalk = new RuntimeAnimatorController { name = "SoldierTalk" };
        // Every dialogue zone puts Cat on the left and Sarge on the right with the shared voices;
        // only x, story number and lines vary.
        void Dialog(string name, float x, int story, params string[] lines)
        {
            GameObject g = Zone(name, x);
            DialogTrigger t = g.AddComponent<DialogTrigger>();
            g.AddComponent<scrStoryControl>();
            t.numberToStory = story;
            t.NameL = "Cat";
            t.NameR = "Sarge";
            t.AnimControllerLeft = catTalk;
            t.AnimControllerRight = soldierTalk;
            t.sentences = lines;
            t.audioVoices = voices;
        }

        void Spawn(string name, float x, bool on)
        {
            GameObject g = Zone(name, x);
            // on picks both the clip, Alarm or AllClear, and SpawnOn; both zones share rate 1.5
            // and a cap of 2.
            Source(g, Clip(on ? "Alarm" : "AllClear"));
            scrTriggerSpawn t = g.AddComponent<scrTriggerSpawn>();
            t.SpawnOn = on;
            t.Enemy = spawnable;
            t.spawnRate = 1.5f;
            t.MaxEnemies = 2;
        }
        Spawn("SpawnOn", 58, true);
        Dialog("Dialog1", 64, 2, "R|1|Halt, cat!", "L|0|Make me.");
        Zone("StopCam", 72).AddComponent<scrObjStopCam>().EnemiesToDefeat = 1;
        Spawn("SpawnOff", 80, false);
        // Centred (82.5, .5), 1 by 1: x 82 to 83, y 0 to 1, on layer 8 so its top counts as
        // ground.
        Wall("Barrels", 82.5f, .5f, 1, 1, 8);

        GameObject lemon = Obj("Lemon", 94, .5f);
        // Sleep is called on the new body, so it stays still until something wakes it.
        Body(lemon, 1, 1).Sleep();
        Box(lemon, 1, 1);
        // A 1.6-wide trigger around the 1-wide solid box, reaching .3 past each side.
        Box(lemon, 1.6f, 1, true);
        Sprite(lemon);
        lemon.AddComponent<Animator>();
        lemon.AddComponent<scrOnCamera>();
        lemon.AddComponent<scrLemon>().ObjectToSpawn = thrown;
        lemon.AddComponent<scrDestroyobj>().TimeToDestroy = 3;

        GameObject dead = Obj("DeadZone", 112, -3);
        // Centred (112, -3), 4 by 2: x 110 to 114 and y -4 to -2, spanning the pit's width below
        // the ground line.
        Box(dead, 4, 2, true);
        dead.AddComponent<scrDeadZone>();

        Dialog("Dialog2", 122, 3, "R|2|Well done.", "L|3|Home, then.");
    }
}
