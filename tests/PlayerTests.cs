/*
 * Checks player control in the loaded level: walking, jumping, crouching, the camera margin, the
 * punch combo and punch box, throwing and tumbling, and the gun with its bullets. The helpers load
 * the level, tap a button for one frame and release it, or move the player onto the gun pickup at
 * x 30.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest {
    static scrPlayerMovement Level() { Load("Level"); Host.Frame(); return Player; }
    static scrEnemySoldier Soldier => Find("Soldier").GetComponent<scrEnemySoldier>();
    static Animator Anim(Component c) => c.GetComponent<Animator>();
    /// <summary>
    /// Holds the inputs for one frame, then runs one more frame with nothing pressed.
    /// </summary>
    static void Tap(params string[] input) { Run(1, input); Run(1); }
    static void Gun() { Teleport(30, 1); Host.Frame(); }

    [Fact]
    public void WalksTurnsJumpsFromGroundAndHoldsStillInDialogue() {
        var p = Level();
        var rb = p.rb2d;
        Assert.True(p.isGrounded);
        Run(1, "Horizontal=0.3");
        // Any non-zero axis, 0.3 or -0.2, moves a full 0.12 per frame, so the two frames cancel
        // out to 0.
        Assert.Equal(.12f, p.transform.position.x, 4);
        Run(1, "Horizontal=-0.2");
        Assert.Equal(0f, p.transform.position.x, 4);
        Assert.False(p.facingRight);
        Assert.Equal(-1f, p.transform.right.x, 3);
        Run(1, "Jump");
        Assert.Equal(14.4f, rb.velocity.y, 3);
        Run(1, "Jump");
        // Holding Jump loses only 0.385 of upward speed, while the next free frame loses 0.785.
        Assert.Equal(14.015f, rb.velocity.y, 3);
        Run(1);
        Assert.Equal(13.23f, rb.velocity.y, 2);
        Assert.False(p.isGrounded);
        Run(1, "Jump");
        // A Jump press in the air does not jump again.
        Assert.True(rb.velocity.y < 13);
        Run(60);
        Assert.True(p.isGrounded);

        p.isDialog = true;
        float x = p.transform.position.x;
        Run(10, "Horizontal=1", "Jump");
        // During dialogue, movement and jump input are ignored and velocity stays zero.
        Assert.Equal(x, p.transform.position.x);
        Assert.Equal(Vector2.zero, rb.velocity);
    }

    [Fact]
    public void CrouchOnlyOnGroundAndItStopsHorizontalWrites() {
        var p = Level();
        Run(5, "Horizontal=1");
        Run(1, "Vertical=-1", "Horizontal=1");
        float x = p.transform.position.x;
        Run(30, "Vertical=-1", "Horizontal=1");
        // While crouched, horizontal input sets no velocity, yet the player slides 0.5 to 1.5 from
        // momentum.
        Assert.Equal(0f, p.rb2d.velocity.x);
        Assert.InRange(p.transform.position.x - x, .5f, 1.5f);
        Assert.True(Anim(p.objLegs.transform).GetBool("isKnee"));
        Tap("Jump");
        Run(3, "Vertical=-1");
        Run(1, "Vertical=-1", "Horizontal=1");
        // In the air, Vertical=-1 does not crouch, so Horizontal=1 gives the full speed 6.
        Assert.Equal(6f, p.rb2d.velocity.x);
    }

    [Fact]
    public void PlayerIsKeptWithinSevenOfTheCamera() {
        var p = Level();
        Cam.GetComponent<srcCameraFollow>().StopFollow();
        float c = Cam.transform.position.x;
        Run(100, "Horizontal=1");
        Assert.Equal(c + 7, p.transform.position.x, 3);
        Run(200, "Horizontal=-1");
        Assert.Equal(c - 7, p.transform.position.x, 3);
    }

    [Fact]
    public void PunchStartsComboAndAirHitboxHitsBouncesAndGoes() {
        var p = Level();
        var s = Soldier;
        var se = scrControl.Instance.SE;
        Run(1, "Fire1");
        Assert.True(p.Attack1);
        // canPunch stays false until it is set again, which blocks the next step of the combo.
        Assert.False(p.canPunch);
        Assert.True(Anim(p).GetBool("IsPunching"));

        Teleport(19, 2);
        Host.Frame();
        p.gameObject.SendMessage("CreateBoxColider");
        var box = p.transform.Find("PunchBox(Clone)");
        // The punch box is created at pointboxColider.
        Assert.Equal(p.pointboxColider.transform.position.x, box.position.x, 3);
        Run(1);
        Assert.Equal(0f, s.Health);
        // A hit in the air bounces the player up at 16 and plays Punch2 with a spark.
        Assert.Equal(16f, p.rb2d.velocity.y, 3);
        Assert.Equal("Punch2", se.clip.name);
        Assert.True(se.isPlaying);
        Assert.NotNull(Find("Spark(Clone)"));
        Run(4);
        Assert.False(box == null);
        Run(1);
        // The box lasts five frames after the hit.
        Assert.True(box == null);
        Assert.False(p.isGrounded);
    }

    [Fact]
    public void ComboNeedsGroundAndClipAndFourthPressClears() {
        var p = Level();
        Tap("Fire1");
        Tap("Fire1");
        // A second press while canPunch is false does not move the combo on.
        Assert.True(p.Attack1 && !p.Attack2);
        p.canPunch = true;
        Tap("Jump");
        Tap("Fire1");
        // Even with canPunch set directly, a press in the air does not move the combo on.
        Assert.True(p.Attack1 && !p.Attack2);
        Run(60);
        Tap("Fire1");
        Assert.True(p.Attack2 && !p.Attack1);
        Tap("Fire1");
        Assert.True(p.Attack3 && !p.Attack2);
        Tap("Fire1");
        // A fourth press after Attack3 clears all three flags.
        Assert.False(p.Attack1 || p.Attack2 || p.Attack3);
    }

    [Fact]
    public void HitboxWithoutHitLastsUntilLanding() {
        var p = Level();
        Run(1, "Jump");
        Run(3);
        p.gameObject.SendMessage("CreateBoxColider");
        var box = p.transform.Find("PunchBox(Clone)");
        Run(20);
        Assert.False(p.isGrounded || box == null);
        Run(20);
        // A box with no hit stays through 20 frames of the jump and goes only when the player
        // lands.
        Assert.True(p.isGrounded && box == null);
    }

    [Fact]
    public void MovingPlayerThrowsSoldierWhoGetsUpAndResumes() {
        var p = Level();
        var s = Soldier;
        var rb = s.GetComponent<Rigidbody2D>();
        Teleport(19, 1);
        Host.Frame();
        Run(1, "Horizontal=1", "Fire1");
        // Moving into a close soldier with Fire1 throws it instead of punching.
        Assert.True(s.isThrowed);
        Assert.True(Anim(p).GetBool("isThrow"));
        Assert.False(p.Attack1);

        s.gameObject.SendMessage("Throwed");
        Assert.False(s.isThrowed);
        // Being thrown costs the soldier half its health, frees its rotation and pushes it right.
        Assert.Equal(0.5f, s.Health);
        Assert.False(rb.freezeRotation);
        Assert.True(rb.velocity.x > 0);
        Run(40);
        Assert.True(rb.freezeRotation);
        Assert.Equal(0f, s.transform.eulerAngles.z);
        Assert.False(Anim(s).GetBool("isShoot2"));
        Run(150);
        // It stands upright after 40 frames and shoots again within 150 more.
        Assert.True(Anim(s).GetBool("isShoot2"));
    }

    [Fact]
    public void StandingPlayerPunchesNearEnemyAndLeavingForgetsIt() {
        var p = Level();
        var s = Soldier;
        Teleport(19, 1);
        Host.Frame();
        Tap("Fire1");
        Assert.True(p.Attack1);
        p.canPunch = true;
        Teleport(10, 1);
        Host.Frame();
        Run(1, "Horizontal=1", "Fire1");
        Assert.True(p.Attack2);
        // After moving away, the press punches and does not throw, so the nearby soldier is
        // forgotten.
        Assert.False(s.isThrowed || Anim(p).GetBool("isThrow"));
    }

    [Fact]
    public void TumbleRollsAtTwiceSpeedInvincibleAndCannotThrow() {
        var p = Level();
        var s = Soldier;
        Teleport(19, 1);
        Host.Frame();
        Run(1, "Fire2");
        Assert.True(p.BeingTumble && p.isInvencible);
        Assert.True(Anim(p).GetBool("isTumble"));
        float x = p.transform.position.x;
        Run(1, "Horizontal=1", "Fire1");
        // The tumble covers 0.24 in one frame, twice the 0.12 of a walk.
        Assert.Equal(.24f, p.transform.position.x - x, 4);
        Assert.False(p.Attack1 || s.isThrowed);

        p.BeingTumble = false;
        Run(1);
        Assert.False(p.isInvencible);
        Run(1, "Horizontal=1", "Fire1");
        Assert.True(p.Attack1);
        // The first press after the tumble punches but still does not throw.
        Assert.False(s.isThrowed);
    }

    [Fact]
    public void GunPickupArmsOnceAndFiresEveryTenthSecond() {
        var p = Level();
        Gun();
        Assert.Equal(1, p.Weapon);
        // Picking up the gun gives 300 bullets, shows the legs, swaps the animator and removes the
        // pickup.
        Assert.Equal(300, p.Bullets);
        Assert.True(p.objLegs.activeSelf);
        Assert.Equal("PlayerControllerGun", Anim(p).runtimeAnimatorController.name);
        Assert.True(Find("ItemGun") == null);
        Run(1, "Fire1");
        Assert.Equal(299, p.Bullets);
        Assert.NotNull(Find("Bullet(Clone)"));
        Run(4, "Fire1");
        Assert.Equal(299, p.Bullets);
        Run(1, "Fire1");
        // Holding Fire1 fires every fifth frame: 299 after the first, none for four frames, then
        // 298.
        Assert.Equal(298, p.Bullets);
    }

    [Fact]
    public void GunFallsBackToFistsAtZeroBullets() {
        var p = Level();
        Gun();
        p.Bullets = 1;
        Run(2, "Fire1");
        // The last bullet spends the ammo, and the next frame goes back to fists.
        Assert.Equal(0, p.Weapon);
        Assert.False(p.objLegs.activeSelf || p.GetComponent<srcWeapon>().enabled);
        Assert.Equal("PlayerControllerFists", Anim(p).runtimeAnimatorController.name);
    }

    [Fact]
    public void GunAirBoostOnlyOnceUntilLanding() {
        var p = Level();
        Gun();
        for (int i = 0; i < 2; i++) {
            Run(1, "Jump");
            Run(5);
            Run(1, "Fire1", "Vertical=-1");
            // A downward shot in the air sets upward speed to 11.
            Assert.Equal(11f, p.rb2d.velocity.y, 3);
            Run(1);
            Run(1, "Fire1", "Vertical=-1");
            // A second downward shot does not boost again, so only two frames of gravity at 0.7848
            // are taken from 11.
            Assert.Equal(11f - 2 * 0.7848f, p.rb2d.velocity.y, 3);
            // After landing, the loop repeats to show the boost is available again.
            Run(60);
        }
    }

    [Fact]
    public void BulletFliesAtThirtyPlusRunSpeedAndHitsOnce() {
        Level();
        var s = Soldier;
        var se = scrControl.Instance.SE;
        Gun();
        Teleport(13, 1);
        Host.Frame();
        Run(2, "Fire1");
        Run(1);
        var b = Find("Bullet(Clone)").GetComponent<Rigidbody2D>();
        Assert.Equal(30f, b.velocity.x);
        Assert.Equal("Shot", se.clip.name);
        Assert.True(se.isPlaying);
        Run(1, "Horizontal=1");
        // Running adds the player's speed: 30 plus 6 gives 36, over 35.
        Assert.Equal(30 + Player.rb2d.velocity.x, b.velocity.x);
        Assert.True(b.velocity.x > 35);
        Run(10);
        Assert.Equal(0f, s.Health);
        // The bullet hits the soldier and is removed with a spark within ten frames.
        Assert.True(b == null);
        Assert.NotNull(Find("Spark(Clone)"));
    }

    [Fact]
    public void BulletFollowsFacingAndGoesAfterLeavingScreenWithSpark() {
        Level();
        Gun();
        Teleport(2, 1);
        Run(1, "Horizontal=-1");
        Run(2, "Fire1");
        Run(1);
        var b = Find("Bullet(Clone)").transform;
        Run(1);
        // Facing left flips the bullet to -30.
        Assert.Equal(-30f, b.GetComponent<Rigidbody2D>().velocity.x);
        float edge = Cam.transform.position.x - 10.87f;
        for (int i = 0; i < 50 && b.position.x > edge; i++) Run(1);
        // The loop stops at the first frame past the edge value; the bullet lasts 14 more frames
        // and is removed with a spark on the 15th.
        Run(14);
        Assert.False(b == null);
        Run(1);
        Assert.True(b == null);
        Assert.NotNull(Find("Spark(Clone)"));
    }
}
