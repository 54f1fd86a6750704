/*
 * Ground soldier that, while on camera, faces and walks toward the player, jumps when level with
 * it horizontally but not vertically, and within range runs either a shooting routine (selector 0)
 * or a melee routine (selector 1). The routines are coroutines that clear isSelecting and end in
 * Wait, which lets a later Update choose again. Throwed knocks it spinning until its next
 * collision, when it rights itself and restarts its routine. toStateMachine turns the flags set
 * here into Animator parameters each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scrEnemySoldier : scrEnemy
{
    private bool faceLeft = false, isWalking, canWalk = true;
    private int intRight;
    public bool isAttacking, isShooting, isShooting2;
    private bool BeingThrowed, isGrounded;
    [SerializeField] float speed = 5f;
    float JumpForce = 25f;
    bool isSelecting = true;
    /// <summary>
    /// 0 acts from 4 units or closer, 1 from 2 or closer; any other value leaves the soldier never
    /// acting or despawning by distance.
    /// </summary>
    [SerializeField] private int DecideSelector;
    float groundRadious = 0.5f;
    scrOnCamera scronCam;

    private SpriteRenderer spr;
    private Rigidbody2D rb2d;
    private Animator anim;
    public Transform[] groundPoints;
    public Transform firePoint;

    public GameObject objBulletEnemy;
    public LayerMask whatIsGround;
    public GameObject boxCollider;
    public GameObject pointboxColider;
    public GameObject PSBlood;
    public GameObject objCasco;
    float xCamPos;

    // Start is called before the first frame update
    void Start()
    {
        scronCam = GetComponent<scrOnCamera>();

        spr = GetComponent<SpriteRenderer>();
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();

        // Reseeds Unity's global generator from the clock, which also affects every other script
        // drawing from Random.
        Random.seed = (int)System.DateTime.Now.Ticks;
        speed = Random.Range(5f, 10f);

        if (isSpawned)
        {
            // Only spawned soldiers pick at random; placed ones keep the serialized selector.
            DecideSelector = Random.Range(0, 2);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (scrEnemy.isActive)
        {
            // Restored every active frame, so the false set by whatToDo lasts only until the next
            // Update; Movement's isShooting check is what keeps a shooter still.
            canWalk = true;

            if (rb2d.IsSleeping() && scronCam.onCamera)
            {
                rb2d.WakeUp();
            }

            if (scronCam.onCamera)
            {
                if (!isDead)
                {
                    // -1 while facing left, 1 while facing right.
                    intRight = faceLeft ? -1 : 1;

                    // While thrown, tracking, turning and walking are skipped so physics alone
                    // moves it.
                    if (!BeingThrowed)
                    {
                        CheckDistance();
                        Flip();

                        Movement();
                    }

                    // For example, soldier x 3.4 and player x 2.6 both round to 3, so a jump is
                    // tried if their rounded heights differ.
                    if (Mathf.Round(transform.position.x) == Mathf.Round(player.transform.position.x))
                    {
                        if(Mathf.Round(transform.position.y) != Mathf.Round(player.transform.position.y))
                        Jump();
                    }

                    switch (DecideSelector)
                    {
                        case 0:
                            if (distanceToPJ <= 4 && isSelecting)
                            {
                                whatToDo();
                            }

                            destroyOnDistance(20);

                            break;

                        case 1:
                            if (distanceToPJ <= 2 && isSelecting)
                            {
                                whatToDo();
                            }

                            destroyOnDistance(20);

                            break;
                    }

                    if (Health <= 0)
                    {
                        Die();
                    }

                }


                // Updated after movement, so Flip, Movement and Jump above use last frame's
                // grounded value.
                isGrounded = isGroundedFunction();

                toStateMachine();

                //muro
                xCamPos = cam.transform.position.x;

               
            }

        }
        else
        {
            StopAllCoroutines();

            canWalk = false;
            isShooting = false;
            isShooting2 = false;
            // The stopped routine never reaches Wait, so the soldier may choose again once released.
            isSelecting = true;

        }

        


    }

    void Flip()
    {
        // Turns to the player only on the ground.
        if (isGrounded && ((player.transform.position.x > gameObject.transform.position.x && faceLeft == true) || 
            player.transform.position.x < gameObject.transform.position.x && faceLeft == false))
        {
            transform.Rotate(0, 180, 0);
            faceLeft = !faceLeft;
        }


    }


    void Movement()
    {

        // Walks only between 2 and 17 units from the player, on the ground and not shooting;
        // horizontal speed is set while vertical velocity is kept.
        if (!isShooting && distanceToPJ <= 17f && distanceToPJ >= 2f && isGrounded == true && canWalk == true)
        {
            isWalking = true;
            rb2d.velocity = new Vector2(intRight * speed, rb2d.velocity.y);
        }
        else
        {
            isWalking = false;
        }

    }



    //si colisiona y ya no BeingThrowed, hacer mas cosas
    void OnCollisionEnter2D()
    {
        // Any collision ends a throw, including landing on the ground.
        if (BeingThrowed == true)
        {
            StopAllCoroutines();

            // Coroutines are stopped first, so the interrupted routine is replaced by
            // getUpRotation.
            StartCoroutine("getUpRotation");

            BeingThrowed = false;
        }
    }

    IEnumerator getUpRotation()
    {

        yield return new WaitForSeconds(0.5f);

        //se addForce aqui
        rb2d.AddForce(Vector2.up * 0.1f);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0f);
        // Zeroing only z keeps the 180 degree y turn that sets facing; refreezing stops it tipping
        // again, and whatToDo then restarts the routine without a range check.
        rb2d.freezeRotation = true;

        //vuelve a las anteriores coroutines
        whatToDo();

    }


    //Funciones
    bool isGroundedFunction()
    {
        //a cada transform del objeto constante groundPoints le detectara la capa del mundo
        foreach (Transform pointdrop in groundPoints)
        {
            //Deja un transform en los anteriores puntos desde la altura de los pies y las comprueba 
            Collider2D[] colliders = Physics2D.OverlapCircleAll(pointdrop.position, groundRadious, whatIsGround);
            //En caso de colisionar con el suelo devuelve true
            for (int i = 0; i < colliders.Length; i++)
            {
                // Skips the soldier's own collider, so only other ground-layer colliders count.
                if (colliders[i].gameObject != gameObject)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void Jump()
    {
        if (isGrounded == true)
        {
            // Velocity becomes (intRight × 10, 25), for example (-10, 25) when facing left.
            rb2d.velocity = Vector2.up * 0;
            rb2d.velocity += Vector2.up * JumpForce;
            rb2d.velocity += Vector2.right * intRight * 10;
        }
    }

    void Wait()
    {
        // Releases every routine flag so the next in-range Update can call whatToDo again.
        canWalk = true;
        isSelecting = true;
        isShooting = false;
        isShooting2 = false;
    }

    void whatToDo()
    {

        switch (DecideSelector)
        {
            case (0):
                StartCoroutine("ShootSteps");

                // Cleared so Update does not start the routine again every frame.
                isSelecting = false;
                canWalk = false;

                break;
            case (1):
                StartCoroutine("AttackSteps");

                isSelecting = false;
                canWalk = false;

                break;
        }
    }

    IEnumerator AttackSteps()
    {
        //titilea
        yield return new WaitForSeconds(Random.Range(0.2f, 2f));


        //pega
        if (isAttacking == false)
        {
            // Cleared after one frame by toStateMachine, which fires the attack animation.
            isAttacking = true;
        }


        // One second later it jumps forward in its facing direction, and after another second Wait
        // lets it choose again.
        yield return new WaitForSeconds(1f);

        //salta
        Jump();


        yield return new WaitForSeconds(1f);

        Wait();
    }

    public void createhitbox()
    {
        Instantiate(boxCollider, pointboxColider.transform.position, Quaternion.identity);
    }


    IEnumerator ShootSteps()
    {
        // isShooting halts walking and sets the shoot trigger every frame until Wait clears it,
        // about 3.1 to 3.5 s later.
        isShooting = true;

        yield return new WaitForSeconds(3f);

        isShooting2 = true;

        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));

        Wait();

        isShooting = false;
    }

    void Shoot()
    {
        // Spawned 5 units lower in z than the fire point and with its rotation, so scrBulletEnemy
        // flies along the fire point's right.
        Instantiate(objBulletEnemy, new Vector3(firePoint.position.x, firePoint.position.y, firePoint.position.z - 5), firePoint.rotation);

    }


    public void Throwed()
    {
        if (!isDead)
        {
            // Clears the request flag; BeingThrowed marks the flight until the next collision.
            isThrowed = false;
            BeingThrowed = true;

            //deja todo lo que este haciendo mr. Soldier
            StopAllCoroutines();

            isWalking = false;

            // With health 1, a second throw brings it to 0.
            TakeDamage(0.5f);
            isHurt = true;

            // Unfrozen so the torque below can spin the body; getUpRotation refreezes it.
            rb2d.freezeRotation = false;


            //si el jugador esta girado de derecha ...
            scrPlayerMovement PJ = player.GetComponent<scrPlayerMovement>();
            rb2d.AddForce(Vector2.up * 0.1f);

            // Push and spin follow the player's facing: facing right gives +x force and positive
            // torque.
            if (PJ.facingRight == true)
            {
                rb2d.AddForce(Vector2.right * 0.1f);
                rb2d.AddTorque(0.1f);
            }
            else //izquierda
            {
                rb2d.AddForce(Vector2.right * -0.1f);
                rb2d.AddTorque(-0.1f);
            }
        }
    }

    void Die()
    {
        
        Instantiate(PSBlood, new Vector3(transform.position.x, transform.position.y + 1.5f), transform.rotation);
        GameObject casco = Instantiate(objCasco, new Vector3(transform.position.x, transform.position.y + 3), transform.rotation);

        casco.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 0.07f);
        casco.GetComponent<Rigidbody2D>().AddTorque(0.002f);

        // Only the two routines are stopped; other coroutines such as getUpRotation keep running.
        StopCoroutine("AttackSteps");
        StopCoroutine("ShootSteps");

        isSelecting = false;
        canWalk = false;

        isDead = true;

        rb2d.velocity = Vector2.up * 0;
        rb2d.velocity += Vector2.up * JumpForce / 2;
        // Death hop of (−intRight × 10, 12.5), backward from its facing.
        rb2d.velocity += Vector2.right * -intRight * 10;

        GameObject throwTrigger = gameObject.transform.Find("TrigertoThrow").gameObject;
        Destroy(throwTrigger);

    }

    public void DestroyEnem()
    {
        Destroy(gameObject);
    }

    //---------------------------------------------------------

    //Maquina de estados
    void toStateMachine()
    {
        // Bools mirror state every frame; isAttacking and isHurt are cleared after their triggers,
        // while the shoot, throw and death triggers are set again every frame their flags stay
        // true.
        anim.SetBool("isGrounded", isGrounded);
        anim.SetBool("isWalking", isWalking);


        if (isAttacking == true)
        {
            anim.SetTrigger("isAttacking");
            isAttacking = false;
        }

        if (isShooting == true)
        {
            anim.SetTrigger("isShoot");
        }

        if (isShooting2 == true)
        {
            anim.SetTrigger("isShoot2");
        }

        if (isHurt == true)
        {
            anim.SetTrigger("isHurt");
            isHurt = false;
        }

        if (isThrowed == true)
        {
            anim.SetTrigger("isThrowed");
        }


        if (isDead == true)
        {
            anim.SetTrigger("isDead");
        }
    }
}
