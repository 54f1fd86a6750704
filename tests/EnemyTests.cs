/*
 * Checks the level's enemies and the systems around them, frame by frame: soldier, air enemy and
 * lemon behaviour, enemy bullets and hitboxes, camera shake, the spawner and its triggers, culling
 * of spawned enemies, and the camera lock that counts kills. Each test loads the level, moves the
 * player with Teleport to wake an enemy, and steps with Run. Freezing goes through the shared
 * scrEnemy.isActive flag, which scrControl.ActivedEnemies sets.
 */
using UnityEngine;
using Cinemachine;
using Xunit;

public class EnemyTests : GameTest {
    /// <summary>
    /// Finds an object by its scene name and returns its component of type T.
    /// </summary>
    static T C<T>(string n) => Find(n).GetComponent<T>();
    static Rigidbody2D Rb(Component c) => c.GetComponent<Rigidbody2D>();
    static GameObject[] Tagged(string t) => GameObject.FindGameObjectsWithTag(t);
    static srcCameraFollow Follow => Cam.GetComponent<srcCameraFollow>();
    /// <summary>
    /// Reports whether auto-dolly on the vCam tracked dolly is on, which is the test's sign that
    /// the camera is following freely.
    /// </summary>
    static bool Dolly => Find("vCam").GetComponent<CinemachineTrackedDolly>().m_AutoDolly.m_Enabled;

    [Fact]
    public void HitHurtsEnemyPowersPlayerShakesAndCountsKillsWhileStopped() {
        Load("Level");
        var s = C<scrEnemySoldier>("Soldier");
        Teleport(19, 1);
        // The punch animation alone does not make the box, so the message that creates the punch
        // box is sent by hand.
        Run(1, "Fire1");
        Player.gameObject.SendMessage("CreateBoxColider");
        Run(1);
        var shake = Cam.GetComponent<scrCameraShake>();
        // A single punch takes the soldier to 0 health and gives the player 0.5 power.
        Assert.Equal(0f, s.Health);
        Assert.Equal(.5f, Player.Power);
        Assert.True(s.GetComponent<Animator>().GetBool("isHurt"));
        Assert.Equal(.2f, shake.ShakeAmplitude);
        // The shake amplitude of 0.2 is passed on to the vCam noise gain within the same frames.
        Assert.Equal(.2f, Find("vCam").GetComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);

        // Kills are counted while the camera is stopped, so the count is checked after StopFollow.
        Follow.StopFollow();
        s.gameObject.SendMessage("DestroyEnem");
        Run(1);
        Assert.Equal(1, Follow.EnemiesDefeated);
    }

    [Fact]
    public void SoldierFrozenThenWalksShootsJumpsAndDies() {
        Load("Level");
        var s = C<scrEnemySoldier>("Soldier");
        var rb = Rb(s);
        scrControl.Instance.ActivedEnemies(false);
        Teleport(14, 1);
        Run(30);
        // While enemies are frozen the soldier stays at its spawn point (20, 1) even with the
        // player nearby.
        Assert.Equal(new Vector3(20, 1, 0), s.transform.position);
        scrControl.Instance.ActivedEnemies(true);
        Run(5);
        // The walk speed is chosen at random, so the test reads it back and checks only the range
        // 5 to 10.
        float v = Get<float>(s, "speed");
        Assert.InRange(v, 5f, 10f);
        Assert.Equal(-v, rb.velocity.x);
        Assert.True(s.transform.right.x < 0);
        for (int i = 0; i < 30 && !s.isShooting; i++) Run(1);
        float x = s.transform.position.x;
        // The soldier stops walking 3.5 to 4 units in front of the player.
        Assert.InRange(x - Player.transform.position.x, 3.5f, 4f);
        Run(148);
        Assert.True(s.isShooting && !s.isShooting2);
        // After 148 frames the first shooting phase is still running; it has slid at most 3 units
        // and stands still.
        Assert.InRange(s.transform.position.x, x - 3, x);
        Assert.Equal(0f, rb.velocity.x);
        Run(4);
        Assert.True(s.isShooting2);
        scrControl.Instance.ActivedEnemies(false);
        Run(1);
        // Freezing and then releasing enemies puts the soldier back into its first shooting phase.
        scrControl.Instance.ActivedEnemies(true);
        Run(1);
        Assert.True(s.isShooting);
        // Stops the slide left from the frame it walked before choosing, so it stays under the player.
        rb.velocity = Vector2.zero;
        Teleport(s.transform.position.x, 4);
        Run(1);
        // With the player above it, the soldier jumps at 25 upward.
        Assert.Equal(25f, rb.velocity.y);
        Run(100);
        Assert.Equal(Vector2.zero, rb.velocity);
        Run(80);
        // After landing and waiting, it walks at its chosen speed toward the player's side.
        Assert.Equal(v * System.Math.Sign(Player.transform.position.x - s.transform.position.x), rb.velocity.x);
        s.gameObject.SendMessage("Shoot");
        Assert.Single(Tagged("GunshotEnemy"));

        s.TakeDamage(1);
        Run(1);
        Assert.True(s.isDead);
        // The death knockback is 10 against its facing and 12.5 upward, so a soldier facing left
        // flies right.
        Assert.Equal(new Vector2(-10 * System.Math.Sign(s.transform.right.x), 12.5f), rb.velocity);
        Assert.NotNull(Find("Blood(Clone)"));
        Assert.NotNull(Find("Casco(Clone)"));
        Assert.Null(s.transform.Find("TrigertoThrow"));
        s.gameObject.SendMessage("DestroyEnem");
        Run(1);
        Assert.Null(Find("Soldier"));
    }

    [Fact]
    public void AirEnemyStopsFiresOnceFliesOnAndExplodes() {
        Load("Level");
        var a = C<scrEnemyAir>("EnemyAir");
        var rb = Rb(a);
        Teleport(47, 1);
        Run(2);
        Assert.True(a.transform.right.x < 0);
        // Once the player is close, the air enemy faces left and hovers in place.
        Assert.Equal(Vector2.zero, rb.velocity);
        Run(25);
        var b = Assert.Single(Tagged("GunshotEnemy"));
        // Its only shot flies left at 4.
        Assert.Equal(new Vector2(-4, 0), Rb(b.transform).velocity);
        Run(55);
        float v = Get<float>(a, "speed");
        // It then flies left at a random speed from 4 to 7.
        Assert.InRange(v, 4f, 7f);
        Assert.Equal(-v, rb.velocity.x);
        Teleport(a.transform.position.x + 10, 1);
        Run(1);
        Teleport(a.transform.position.x - 2, 1);
        // The player goes past it and comes back, yet no second shot comes and it keeps its
        // direction, so it fires only once.
        Run(30);
        Assert.Empty(Tagged("GunshotEnemy"));
        Assert.Equal(-v, rb.velocity.x);

        scrControl.Instance.ActivedEnemies(false);
        Run(1);
        Assert.Equal(Vector2.zero, rb.velocity);
        scrControl.Instance.ActivedEnemies(true);

        a.TakeDamage(1);
        Run(1);
        // On death the collider and the engine particles are removed at once; smoke comes 12
        // frames later.
        Assert.Null(a.GetComponent<BoxCollider2D>());
        Assert.Null(a.transform.Find("Animation/Particle System"));
        Assert.Equal(.7f, Cam.GetComponent<scrCameraShake>().ShakeAmplitude);
        Assert.Null(Find("Smoke(Clone)"));
        Run(12);
        Assert.NotNull(Find("Smoke(Clone)"));
        Run(135);
        Assert.NotNull(Find("EnemyAir"));
        Run(5);
        // The wreck stays for 147 frames after the hit and is gone by 152.
        Assert.Null(Find("EnemyAir"));
    }

    [Fact]
    public void LemonWakesWhenSeenStopsThrowsWalksOnAndGoes() {
        Load("Level");
        var l = C<scrLemon>("Lemon");
        var rb = Rb(l);
        Run(5);
        // The lemon sleeps at x 94 until the player reaches 88.
        Assert.True(rb.IsSleeping());
        Assert.Equal(94f, l.transform.position.x);
        Teleport(88, 1);
        Run(3);
        Assert.Equal(new Vector2(-3, 0), rb.velocity);
        int n = 0;
        while (l.isWalk && n++ < 200) Run(1);
        Assert.Equal(Vector2.zero, rb.velocity);
        Assert.True(l.GetComponent<Animator>().GetBool("isStop"));
        float x = l.transform.position.x;
        Run(49);
        Assert.Null(Find("LemonThrow(Clone)"));
        Run(1);
        var t = Find("LemonThrow(Clone)");
        // The throw comes exactly 50 frames after stopping, from 2 to the left at height 3, moving
        // up and to the right.
        Assert.Equal(new Vector3(x - 2, 3, 0), t.transform.position);
        Assert.True(Rb(t.transform).velocity.x > 0 && Rb(t.transform).velocity.y > 0);
        Assert.False(l.isWalk);
        Run(50);
        // It walks again 50 frames after the throw and is removed 49 to 51 frames later.
        Assert.True(l.isWalk);
        Run(48);
        Assert.NotNull(Find("Lemon"));
        Run(3);
        Assert.Null(Find("Lemon"));
    }

    [Fact]
    public void EnemyBulletAndHitboxDeal20AndGo() {
        Load("Level");
        var s = Find("Soldier");
        Teleport(15, 1);
        Run(60);
        Teleport(s.transform.position.x - 3, 1);
        s.SendMessage("Shoot");
        Run(1);
        var b = Assert.Single(Tagged("GunshotEnemy"));
        // The soldier's bullet moves left at 3.
        Assert.Equal(new Vector2(-3, 0), Rb(b.transform).velocity);
        Run(40);
        // A hit takes 20 from 100, and the bullet is removed when it hits.
        Assert.Equal(80f, Player.health);
        Assert.Empty(Tagged("GunshotEnemy"));

        // The 150-frame wait outlasts the protection after a hit, which StageTests measures at 150
        // frames.
        Run(150);
        Teleport(s.transform.position.x - 5, 1);
        s.SendMessage("createhitbox");
        Run(1);
        // At 5 units away, no hitbox is left after one frame and no damage is dealt.
        Assert.Null(Find("EnemyHitbox(Clone)"));
        Assert.Equal(80f, Player.health);
        Teleport(s.transform.position.x - 1, 1);
        Run(1);
        // At half speed every other frame has no physics step; the hitbox waits for one.
        Time.timeScale = .5f;
        s.SendMessage("createhitbox");
        Run(2);
        Assert.Equal(60f, Player.health);
        Assert.Null(Find("EnemyHitbox(Clone)"));
    }

    [Fact]
    public void EnemyBulletPassesTumblingPlayerThenGoesOffScreen() {
        Load("Level");
        Teleport(15, 1);
        Run(30);
        Run(1, "Fire2");
        Find("Soldier").SendMessage("Shoot");
        Run(20);
        // The bullet passes during the tumble; ending the tumble afterward must not let it hit
        // late.
        Player.BeingTumble = false;
        Run(40);
        Assert.Equal(100f, Player.health);
        var b = Assert.Single(Tagged("GunshotEnemy"));
        // The bullet is more than one unit beyond the player and is removed off screen within 300
        // frames.
        Assert.True(b.transform.position.x < Player.transform.position.x - 1);
        Run(300);
        Assert.Empty(Tagged("GunshotEnemy"));
    }

    [Fact]
    public void SpawnTriggersHandOverStartAndStopTheSpawner() {
        Load("Level");
        Host.Frame();
        // A fixed seed makes the spawn height repeat from run to run.
        Random.seed = 3;
        var sp = scrControl.Instance.Spawner;
        var t = C<scrTriggerSpawn>("SpawnOn");
        var se = t.GetComponent<AudioSource>();
        Teleport(58, 1);
        Run(1);
        Assert.True(sp.enabled && se.isPlaying);
        Assert.Same(t.Enemy, sp.Enemy);
        // The trigger passes its enemy, a rate of 1.5 and a maximum of 2 to the shared spawner,
        // then removes itself.
        Assert.Equal((1.5f, 2), (sp.spawnRate, sp.MaxEnemies));
        Assert.Null(Find("SpawnOn"));
        Run(8);
        var e = Assert.Single(Tagged("SpawnedEnemies")).transform.position;
        Assert.True(sp.thisEnemy.GetComponent<scrEnemy>().isSpawned);
        // Enemies appear 9 units from the camera's x and between 4 and 7.5 high.
        Assert.Equal(9f, Mathf.Abs(e.x - Cam.transform.position.x), 3);
        Assert.InRange(e.y, 4f, 7.5f);
        Teleport(80, 1);
        Run(1);
        Assert.False(sp.enabled);
        Assert.Null(Find("SpawnOff"));
    }

    [Fact]
    public void SpawnerKeepsRateAndMaximumAndPausesInDialogue() {
        Load("Level");
        Teleport(58, 1);
        Run(10);
        Assert.Single(Tagged("SpawnedEnemies"));
        Run(70);
        Assert.Single(Tagged("SpawnedEnemies"));
        Run(10);
        // The second spawn comes between 80 and 90 frames, and the count then stays at the maximum
        // of 2.
        Assert.Equal(2, Tagged("SpawnedEnemies").Length);
        Run(100);
        Assert.Equal(2, Tagged("SpawnedEnemies").Length);
        Teleport(64, 1);
        Run(1);
        // The dialogue trigger at 64 clears spawned enemies and stops new ones while it lasts.
        Assert.Empty(Tagged("SpawnedEnemies"));
        Run(100);
        Assert.Empty(Tagged("SpawnedEnemies"));
    }

    [Fact]
    public void OnlySpawnedEnemiesAreCulledBeyond20() {
        Load("Level");
        Teleport(14, 1);
        Run(2);
        Teleport(58, 1);
        Run(10);
        var e = Assert.Single(Tagged("SpawnedEnemies"));
        Teleport(90, 1);
        Run(2);
        // At x 90 the spawned enemy is culled, while the placed Soldier and EnemyAir remain.
        Assert.True(e == null);
        Assert.NotNull(Find("Soldier"));
        Assert.NotNull(Find("EnemyAir"));
    }

    [Fact]
    public void CameraLockNeedsOneKillMoreThanEnemiesToDefeat() {
        Load("Level");
        var f = Follow;
        Teleport(45, 1);
        Run(1);
        Teleport(72, 1);
        Run(1);
        // Passing the stop trigger at 72 turns off both follow and auto-dolly and sets one enemy
        // to defeat.
        Assert.False(f.Follow || Dolly);
        Assert.Equal(1, f.EnemiesToDefeat);
        Assert.Null(Find("StopCam"));
        Run(20, "Horizontal=1");
        // The camera holds at 73 while the player walks right.
        Assert.Equal(73f, Cam.transform.position.x);
        Find("Soldier").SendMessage("DestroyEnem");
        Run(2);
        Assert.Equal(1, f.EnemiesDefeated);
        // A count of 1 equal to EnemiesToDefeat is not enough; the camera stays locked.
        Assert.False(f.Follow);
        C<scrEnemyAir>("EnemyAir").TakeDamage(1);
        Run(155);
        Assert.True(f.Follow && Dolly);
        // The second kill, after the air enemy's 155-frame death, frees the camera and clears both
        // counts.
        Assert.Equal((0, 0), (f.EnemiesDefeated, f.EnemiesToDefeat));
    }
}
