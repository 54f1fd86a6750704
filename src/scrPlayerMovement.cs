/*
 * Controls the player character. Update reads ground state and input, and drives fist combos,
 * throws, tumbles, shooting and the mid-air boost. FixedUpdate turns the raw axes into -1/0/1 and
 * applies walking, knockback or the attack dash. Both Animators get this state, the body one and
 * the legs one. In dialog, movement and input stop; after death only animation and ground checks
 * keep running. The timed Invencible coroutine owns LocalInvencible, and LateUpdate copies it into
 * the public isInvencible. Weapon 0 is fists; GetGun switches to the gun, and running out of
 * bullets switches back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scrPlayerMovement : MonoBehaviour {
    /**general control**/
    public bool isDialog;
    /// <summary>
    /// Clamped vertical axis from the last physics step; ActionInputs uses a negative value to
    /// detect down plus fire for the mid-air boost.
    /// </summary>
    private float VSpeed;
    private float HSpeed;

    /// <summary>
    /// Range only limits the Inspector slider; TakeDamage can push health below 0, which is what
    /// starts death.
    /// </summary>
    [Range(0f, 100f)]
    public float health;

    [Range(0f, 100f)]
    public float Power;

    public int Bullets;
    /// <summary>
    /// Set when the mid-air boost is used and cleared on any frame that isGroundedFunction reports
    /// ground, so it allows one boost per airtime.
    /// </summary>
    private bool DoubleJump;

    /**animator control**/
    public bool isGrounded;

    public bool facingRight;
    private bool isKnee;
    private bool IsPunching;
    private bool isJumping;
    public bool isTumble;
    public bool BeingTumble;

    public bool isShooting;
    public bool IsAttacking;
    public bool Attack1;
    public bool Attack2;
    public bool Attack3;
    public bool isMaxPower;
    private bool canThrow;
    public bool isThrow;

    public bool isHurt;
    public bool BeingHurt;
    public bool isInvencible;
    /// <summary>
    /// Owned by the Invencible coroutine; TakeDamage checks this flag, not isInvencible.
    /// </summary>
    private bool LocalInvencible;
    private bool isDead;
    /// <summary>
    /// Set 0.5 scaled seconds into enumDead (about 1.7 real seconds at timeScale 0.3);
    /// scrControl.ResetStage reloads only once it is true.
    /// </summary>
    public bool isDead2;

    /// <summary>
    /// This class only reads the flag: while it is true, ResetValues clears the combo flags and
    /// pending punch, hurt and tumble triggers each frame.
    /// </summary>
    public bool resetAttacks;

    /**gameObjects**/
    public GameObject boxCollider;

    public GameObject pointboxColider;
    public GameObject objLegs;

    /**Detection  of ground**/
    public Transform[] groundPoints;

    public LayerMask whatIsGround;

    /**Components**/
    public Rigidbody2D rb2d;

    private Animator anim;
    private Animator Legsanim;
    private SpriteRenderer spr;
    private srcWeapon scrWeapon;
    private scrEnemy enemy;

    /**Camera flow**/
    private GameObject cam;

    private float xCamPos;

    /**Data**/
    public float speed = 6f;

    public int MaxBullets = 300;
    public float JumpForce = 14f;
    public int Weapon = 1;
    public bool canPunch = true;
    /// <summary>
    /// Speed for the attack dash and hurt knockback; set back to 20 whenever normal movement runs
    /// or a punch starts, then lowered step by step.
    /// </summary>
    private float dashMov = 20f;
    private float InvencibleTime = 3f;
    /// <summary>
    /// Radius of the overlap circle tested at each ground point.
    /// </summary>
    private float groundRadious = .4f;

    /**Bugs solvers**/
    public bool DoCoordinateSprites;

    private void Start() {
        facingRight = true;
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        Legsanim = objLegs.GetComponent<Animator>();
        spr = GetComponent<SpriteRenderer>();
        scrWeapon = GetComponent<srcWeapon>();
        scrWeapon.enabled = false;
        // Every life starts on fists: TakeGun sets Weapon 0, hides the legs object and loads the
        // fists controller from Resources.
        TakeGun();
        cam = GameObject.FindGameObjectWithTag("MainCamera");
    }

    private void Awake() {
        isDialog = false;
    }

    private void Update() {
        if (!isDialog && !isDead) {
            CoordinateSprites();

            isGrounded = isGroundedFunction();
            if (isGrounded) {
                DoubleJump = false;
            }
            // Derived from ground state before ActionInputs, which can then set or clear it for
            // this frame.
            isJumping = !isGrounded;

            ActionInputs();
            AttackStateMachine();
            // Runs after AttackStateMachine, so a punch press reaches the Animator once and
            // IsPunching is false again by the next frame.
            ResetValues();

            // Only the gun (Weapon 1) uses bullets, so an empty count switches back to fists only
            // while the gun is held.
            if (Weapon == 1) {
                BulletsControl();
            }

            // An exact match works because TakeDamage clamps Power; for example, 95 + 10 is stored
            // as exactly 100.
            if (Power == 100f) {
                isMaxPower = true;
            }
            else {
                isMaxPower = false;
            }

            xCamPos = cam.transform.position.x;

            // Uses the camera x read just above, so the player stays inside this frame's view.
            NoPassCam();
        } // main
        else if (isDead) {
            // After death, only animation and ground detection keep running so the death states
            // can play.
            AttackStateMachine();

            isGrounded = isGroundedFunction();
            isJumping = !isGrounded;
        }
        else {
            // Dialog branch: grounded is forced in both Animators so the player is never shown in
            // a jump pose during a conversation.
            anim.SetBool("IsGrounded", true);
            Legsanim.SetBool("IsGrounded", true);
        }
    }//Update

    private void FixedUpdate() {
        if (!isDialog && !isDead) {
            float h = Input.GetAxisRaw("Horizontal");
            float v = Input.GetAxisRaw("Vertical");

            // Any tilt counts as a full step, so a partly pressed analog stick moves at full
            // speed.
            if (h > 0) {
                h = 1;
            }
            else if (h < 0) {
                h = -1;
            }
            if (v > 0) {
                v = 1;
            }
            else if (v < 0) {
                v = -1;
            }
            VSpeed = v;
            HSpeed = h;
            MovementH(h);
            MovementV(v);

            // Kneeling needs down on the ground; MovementH reads the value left from the previous
            // step, since this runs after it.
            if (v < 0f && isGrounded) {
                isKnee = true;
            }
            else {
                isKnee = false;
            }
        }
        else {
            // Zero input stops horizontal motion in the default branch, while knockback or attack
            // dash still play out if their flags are set.
            MovementH(0f);
            MovementV(0f);
        }
    }//FixedUpdate

    private void LateUpdate() {
        // Overwritten every frame from LocalInvencible, so a value written here by another script
        // lasts only until this LateUpdate, unless a tumble is active.
        isInvencible = LocalInvencible;

        if (BeingTumble) {
            isInvencible = true;
            canThrow = false;
        }
    }

    /// <summary>
    /// While grounded, the test runs on every call. While airborne it runs only when vertical speed
    /// is below 1, so ground still under the feet right after takeoff does not count. A point
    /// counts as ground when any collider on whatIsGround other than the player overlaps it. An
    /// empty groundPoints array gives false.
    /// </summary>
    private bool isGroundedFunction() {
        if (isGrounded) {
            foreach (var t in groundPoints) {
                Collider2D[] collider = Physics2D.OverlapCircleAll(t.position, groundRadious, whatIsGround);
                for (int i = 0; i < collider.Length; i++) {
                    if (collider[i].gameObject != gameObject) {
                        return true;
                    }
                }
            }
        }
        else {
            if (rb2d.velocity.y < 1) {
                foreach (var t in groundPoints) {
                    Collider2D[] collider = Physics2D.OverlapCircleAll(t.position, groundRadious, whatIsGround);
                    for (int i = 0; i < collider.Length; i++) {
                        if (collider[i].gameObject != gameObject) {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    public void MovementH(float h) {
        // Three cases: normal movement when not attacking, throwing or hurt; knockback when hurt;
        // otherwise the attack dash.
        if (!IsAttacking && !isThrow && !BeingHurt) {
            dashMov = 20f;

            anim.SetFloat("SpeedH", Mathf.Abs(h));
            anim.SetBool("IsGrounded", isGrounded);
            // The legs object is active only while the gun is held, so the legs Animator is
            // updated only then.
            if (objLegs.activeInHierarchy) {
                Legsanim.SetFloat("SpeedH", Mathf.Abs(h));
                Legsanim.SetBool("IsGrounded", isGrounded);

                if (facingRight) {
                    objLegs.transform.position = new Vector3(objLegs.transform.position.x,
                                                             objLegs.transform.position.y, 0.1f);
                }
                else {
                    objLegs.transform.position = new Vector3(objLegs.transform.position.x,
                                                             objLegs.transform.position.y, 0.1f);
                }
            }

            // While kneeling, input does not set horizontal velocity, so x keeps its previous
            // value.
            if (!isKnee) {
                rb2d.velocity = new Vector2(h * speed, rb2d.velocity.y);
            }

            if (BeingTumble) {
                // A tumble overrides walking with twice the speed (12 at speed 6) along
                // transform.right, which points the way the player faces.
                rb2d.velocity = transform.right * speed * 2f;
            }

            if ((h > 0f && !facingRight) || (h < 0f && facingRight)) {
                facingRight = !facingRight;
                // Turning 180° about Y flips transform.right, which the tumble, knockback and dash
                // use as the facing direction.
                transform.Rotate(0f, 180f, 0f);
            }
        } // default movement
        else if (BeingHurt) {
            // Pushes backwards; dashMov is 20 on entry, so the first step moves at 20, then it is
            // clamped to 10 and goes 10, 9.4, 8.8 … down to 0.
            rb2d.velocity = transform.right * -dashMov;
            dashMov -= 0.6f;
            dashMov = Mathf.Clamp(dashMov, 0f, 10f);
        }
        else {
            if (IsAttacking && !isKnee && !isJumping && !BeingHurt) {
                // Forward lunge only on the ground and not kneeling: from 20 the steps move at 20,
                // 10, 8, 6, 4, 2, then 0.
                rb2d.velocity = transform.right * dashMov;
                dashMov -= 2f;
                dashMov = Mathf.Clamp(dashMov, 0f, 10f);
            }
        }
    }

    private void MovementV(float v) {
        if (objLegs.activeInHierarchy) {
            Legsanim.SetFloat("SpeedV", Mathf.Abs(v));
            Legsanim.SetBool("IsGrounded", isGrounded);
        }
        if (!IsAttacking) {
            anim.SetFloat("SpeedV", v);
        }
    }

    private void CreateBoxColider() {
        // Parented to the player, so the hit box moves and turns with it; the clone gets this
        // player through scrBoxColider.
        GameObject colliderPunchClone = Instantiate(boxCollider, pointboxColider.transform.position,
                                                    gameObject.transform.rotation, gameObject.transform);
        scrBoxColider scr = colliderPunchClone.GetComponent<scrBoxColider>();
        scr.player = this;
    }

    private void OnTriggerEnter2D(Collider2D hitInfo) {
        if (hitInfo.gameObject.CompareTag("TriggerToThrow")) {
            // The enemy is taken from the parent of the TriggerToThrow object, so that child must
            // sit under an object with scrEnemy.
            enemy = hitInfo.transform.parent.gameObject.GetComponent<scrEnemy>();
            // Only a living enemy makes a throw possible.
            if (!enemy.isDead && !canThrow) {
                canThrow = true;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D hitInfo) {
        if (hitInfo.gameObject.CompareTag("TriggerToThrow")) {
            canThrow = false;
            enemy = null;
        }
    }

    private void ActionInputs() {
        switch (Weapon) {
            case 0:
                if (Input.GetButtonDown("Fire1") && canPunch && !isThrow && !BeingHurt && !BeingTumble) {
                    if (isGrounded) {
                        // Punches if there is no throw target or the player is almost still (|x
                        // velocity| under 1): 0.7 floors to 0 and punches, while 3.2 next to a
                        // target throws instead.
                        if (!canThrow || canThrow && Mathf.Floor(Mathf.Abs(rb2d.velocity.x)) == 0) {
                            dashMov = 20f;
                            IsPunching = true;
                            // Each press advances the combo: none to Attack1, Attack1 to Attack2,
                            // Attack2 to Attack3, and Attack3 clears all three. Only the first
                            // step sets canPunch false, which blocks presses until canPunch is set
                            // true again.
                            if (Attack3) {
                                Attack3 = false;
                                Attack2 = false;
                                Attack1 = false;
                            }
                            else if (Attack2) {
                                Attack2 = false;
                                Attack3 = true;
                            }
                            else if (Attack1) {
                                Attack1 = false;
                                Attack2 = true;
                            }
                            else {
                                Attack1 = true;
                                canPunch = false;
                            }
                        }
                        else if (!IsAttacking) {
                            // A moving press near a target throws; the enemy is marked isThrowed
                            // only if it is still alive.
                            if (Mathf.Floor(Mathf.Abs(rb2d.velocity.x)) != 0) {
                                if (enemy != null && !enemy.isDead) {
                                    enemy.isThrowed = true;
                                    canThrow = false;
                                }
                                IsPunching = true;
                                isThrow = true;
                            }
                        }
                    }

                    else {
                        // In the air, a press only raises IsPunching and leaves the combo flags as
                        // they are.
                        IsPunching = true;
                    }
                }

                if (Input.GetButtonDown("Fire2") && !BeingTumble) {
                    // isTumble is a one-shot for the Animator trigger; this class only sets
                    // BeingTumble, and while it is true LateUpdate keeps invincibility on and
                    // blocks throws.
                    isTumble = true;
                    BeingTumble = true;
                    isInvencible = true;
                }

                break;
            case 1:
                // GetButton, not GetButtonDown, so holding Fire1 keeps isShooting true and
                // srcWeapon keeps firing.
                if (Input.GetButton("Fire1") && canPunch && !isThrow && !BeingHurt) {
                    if (VSpeed < 0 && !isGrounded && !DoubleJump) {
                        // Down plus fire in the air zeroes the velocity and pushes up with 1100
                        // force, once per airtime because of DoubleJump.
                        rb2d.velocity = Vector2.up * 0f;
                        rb2d.AddForce(Vector2.up * 1100f);
                        DoubleJump = true;
                    }

                    isShooting = true;
                }
                else {
                    isShooting = false;
                }

                break;
        }

        if (Input.GetButtonDown("Jump") && isGrounded && !IsAttacking && !BeingTumble && !isThrow) {
            // Zeroes the whole velocity, x included, then adds JumpForce (14) upward; FixedUpdate
            // sets x again on the next physics step.
            rb2d.velocity = Vector2.up * 0f;
            isJumping = true;
            rb2d.velocity += Vector2.up * JumpForce;
        }

        if (Input.GetButton("Jump") && rb2d.velocity.y > 0) {
            // Holding Jump while rising adds 20 units/s of upward speed per second, so a longer
            // hold gives a higher jump.
            rb2d.velocity += Vector2.up * (20f * Time.deltaTime);
        }
        else {
            if (rb2d.velocity.y < 0) {
                isJumping = false;
            }
        }

        if (Input.GetButtonUp("Jump")) {
            isJumping = false;
        }
    }//ActionInputs


    /**COROUTINES------------------------------------------------**/
    private IEnumerator Invencible() {
        // Lasts InvencibleTime (3 s, scaled by timeScale) with the sprite at 0.3 transparency.
        LocalInvencible = true;
        spr.material.SetFloat("_Transparency", .3f);
        yield return new WaitForSeconds(InvencibleTime);
        spr.material.SetFloat("_Transparency", 0f);
        LocalInvencible = false;
    }

    /**gun control**/
    public void GetGun(int weaponNumber) {
        scrWeapon.enabled = true;
        objLegs.SetActive(true);
        Weapon = weaponNumber;
        Bullets = MaxBullets;
        anim.runtimeAnimatorController =
            Resources.Load("AnimatorControllers/PlayerControllerGun") as RuntimeAnimatorController;
    }

    private void TakeGun() {
        scrWeapon.enabled = false;
        objLegs.SetActive(false);
        Weapon = 0;
        anim.runtimeAnimatorController =
            Resources.Load("AnimatorControllers/PlayerControllerFists") as RuntimeAnimatorController;
    }

    private void BulletsControl() {
        // Checked before the clamp, so a count that srcWeapon pushed below zero also switches back
        // to fists.
        if (Bullets <= 0) {
            TakeGun();
        }

        Bullets = Mathf.Clamp(Bullets, 0, MaxBullets);
    }

    /// <summary>
    /// Ignored when dead or during LocalInvencible. Each hit adds 10 Power, capped at 100. For
    /// example, health 30 hit by 35 drops to -5 and starts death.
    /// </summary>
    public void TakeDamage(int damage) {
        if (!isDead && !LocalInvencible) {
            health -= damage;
            Power += 10f;
            Power = Mathf.Clamp(Power, 0f, 100f);
            isHurt = true;
            BeingHurt = true;
            // Stopped and restarted by name, so each hit starts a fresh 3 s window.
            StopCoroutine("Invencible");
            StartCoroutine("Invencible");
            if (health <= 0f) {
                scrControl.Instance.StartCoroutine("MusicVolDown");
                Die();
            }
        }
    }

    public void Die() {
        // Ends invincibility and its transparency at once, drops to fists and takes a life before
        // the death sequence.
        StopCoroutine("Invencible");
        spr.material.SetFloat("_Transparency", 0f);
        TakeGun();
        rb2d.AddForce(Vector2.up * .1f);
        scrControl.Instance.Lives--;
        isDead = true;
        StartCoroutine("enumDead");
    }

    private IEnumerator enumDead() {
        scrControl.Instance.ControlUI.GoBlack = true;
        // WaitForSeconds runs in scaled time, so at 0.3 the 0.5 s wait lasts about 1.7 real
        // seconds and the 1 s wait about 3.3.
        Time.timeScale = 0.3f;
        yield return new WaitForSeconds(.5f);
        isDead2 = true;
        yield return new WaitForSeconds(1f);
        // Lives is written to PlayerPrefs before ResetStage reloads the scene.
        scrControl.Instance.SaveVariables();
        scrControl.Instance.ResetStage();
    }
    /**COROUTINES------------------------------------------------**/


    /**State Machine Transitions**/
    private void AttackStateMachine() {
        //punch
        if (IsPunching) {
            // Sent every frame IsPunching is set, together with the current combo bools, so the
            // Animator picks the matching punch.
            anim.SetTrigger("IsPunching");
            anim.SetBool("Attack1", Attack1);
            anim.SetBool("Attack2", Attack2);
            anim.SetBool("Attack3", Attack3);
        }

        //knee
        if (isKnee) {
            Legsanim.SetBool("isKnee", isKnee);
        }
        else {
            Legsanim.SetBool("isKnee", false);
        }

        //throw
        if (isThrow) {
            anim.SetTrigger("isThrow");
            isThrow = false;
        }

        //hurt
        if (isHurt) {
            scrControl.Instance.ControlUI.isHurtFace = isHurt;
            anim.SetTrigger("isHurt");
            Legsanim.SetTrigger("isHurt");
            isHurt = false;
        }
        else {
            scrControl.Instance.ControlUI.isHurtFace = isHurt;
        }

        //is dead
        if (isDead) {
            anim.SetBool("isDead", true);
            // Once isDead2 is true, the isDead2 trigger is set again on every frame until the
            // scene reloads.
            if (isDead2) {
                anim.SetTrigger("isDead2");
            }
        }
        //tumble
        if (isTumble) {
            anim.SetTrigger("isTumble");
            isTumble = false;
        }
    }

    private void ResetValues() {
        IsPunching = false;
        if (resetAttacks) {
            anim.ResetTrigger("IsPunching");
            anim.ResetTrigger("isHurt");
            anim.ResetTrigger("isTumble");
            Attack1 = false;
            Attack2 = false;
            Attack3 = false;
        }
    }

    /**Don't step over cam**/
    private void NoPassCam() {
        // Keeps the player within 7 units of the camera's x; with the camera at 10, x stays
        // between 3 and 17. Assigning a Vector2 also sets z to 0.
        if (transform.position.x >= (xCamPos + 7f)) {
            transform.position = new Vector2((xCamPos + 7f), transform.position.y);
        }
        else if (transform.position.x <= (xCamPos - 7f)) {
            transform.position = new Vector2((xCamPos - 7f), transform.position.y);
        }
    }

    private void CoordinateSprites() {
        if (DoCoordinateSprites) {
            // Copies the legs' layer-0 normalized time into the body Animator each frame, so the
            // two sprites stay in step while the flag is set.
            float normalizedTime = Legsanim.GetCurrentAnimatorStateInfo(0).normalizedTime;
            anim.Play(string.Empty, 0, normalizedTime);
        }
    }
}
