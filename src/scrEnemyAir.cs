/*
 * Flying enemy that, once on camera, moves straight along its facing at a random speed, having
 * turned at start to face the player. When the player enters its trigger it stops, fires one
 * bullet and flies on, and it never shoots again. At zero health it smokes, loses its collider and
 * is destroyed three seconds later. While the shared isActive flag is off, it halts and cancels
 * its coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scrEnemyAir : scrEnemy
{
    private bool faceRight = true, isWalking;
    private int intRight;
    private float speed;
    private bool isShooting, beingShoot, Shooted;
    private float SpeedOfBullet = 4f;

    private Rigidbody2D rb2d;
    public Animator anim;
    private SpriteRenderer sprRender;

    private Transform firePoint;
    public GameObject objBulletEnemy;
    private BoxCollider2D Colider;
    private EdgeCollider2D ShootCol;

    public GameObject PSSmoke;
    private scrOnCamera scronCam;


    // Start is called before the first frame update
    void Start()
    {
        //no colisiones entre capas de jugador y enemigos
        Physics.IgnoreLayerCollision(0, 15);

        scronCam = GetComponentInChildren<scrOnCamera>();
 
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
        sprRender = GetComponentInChildren<SpriteRenderer>();
        ShootCol = GetComponentInChildren<EdgeCollider2D>();

        Colider = GetComponent<BoxCollider2D>();

        // The third child must be the fire point.
        firePoint = gameObject.transform.GetChild(2);

        // Integer overload with the maximum excluded, so speed is 4, 5, 6 or 7.
        speed = Random.Range(4, 8);

        Shooted = false;

        Direction();
        
    }


    // Update is called once per frame
    void Update()
    {

        if (scrEnemy.isActive)
        {
            //levantar rigidbody
            if(rb2d.IsSleeping() && scronCam.onCamera)
            {
                rb2d.WakeUp();
            }

            if (scronCam.onCamera)
            {
                StateMachine();
                intRight = faceRight ? 1 : -1;

                Movement();
                CheckDistance();
                destroyOnDistance(20);

                if (Health <= 0)
                {
                    // Runs every frame while health is at or below zero; inside Die, isDead limits
                    // the smoke, collider removal and shake to the first run.
                    StartCoroutine("Die");
                }
            }
        }
        else
        {
            StopAllCoroutines();

            beingShoot = false;

            rb2d.velocity = transform.right * 0;
        }
        
    }

    void Movement()
    {
        if (beingShoot == false)
        {
            // Velocity follows transform.right, which Direction may have reversed with its 180
            // degree turn.
            rb2d.velocity = transform.right * speed;
            isWalking = true;
        }
        else
        {
            rb2d.velocity = new Vector2(0, 0);
        }
    }

    void Direction()
    {
        // Checked only once, from Start, so the enemy keeps its heading afterwards.
        if (player.transform.position.x < gameObject.transform.position.x)
        {
            transform.Rotate(0, 180, 0);
        }
    }


    IEnumerator Shoot()
    {

        isWalking = false;
        isShooting = true;
        beingShoot = true;
        // Shooted latches so later trigger entries do not fire again.
        Shooted = true;

        yield return new WaitForSeconds(0.5f);

        // Speed is set before the bullet's Start runs, so the bullet flies at 4.
        scrBulletEnemy Bullet = Instantiate(objBulletEnemy, firePoint.position, firePoint.rotation).GetComponent<scrBulletEnemy>(); //instancia Bullet
        Bullet.speed = SpeedOfBullet; //velocidad

        yield return new WaitForSeconds(1f);

        // After 1.5 s in all, Movement resumes flight.
        beingShoot = false;
    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        if (hitInfo.gameObject.CompareTag("Player") && Shooted == false)
        {
            StartCoroutine("Shoot");
        }
    }


    IEnumerator Die()
    {

        // isDead is set before the first wait, so later calls skip this block.
        if (!isDead)
        {
            // Smoke appears after 0.2 s at z -1.
            Invoke("createExplosion", 0.2f);

            //destruye el collider
            Destroy(Colider);

            //DestruyesParticulas
            GameObject particle = transform.Find("Animation/Particle System").gameObject;
            if (particle != null)
            {
                Destroy(particle);
            }

            scrCamShake.ShakeAmplitude = .7f;
            scrCamShake.DoShakeCam = true; //cam temblor
        }

        StopCoroutine("Shoot");

        isDead = true;

        // Leaves three seconds for the death animation triggered in StateMachine before removal.
        yield return new WaitForSeconds(3f);

        Destroy(gameObject);
        
    }

    void createExplosion()
    {
        Instantiate(PSSmoke, new Vector3(transform.position.x, transform.position.y, -1), transform.rotation);
    }


    void StateMachine()
    {
        // isShooting is cleared after one trigger, while isDead keeps setting its trigger every
        // frame.
        if (isShooting == true)
        {
            anim.SetTrigger("isShoot");
            isShooting = false;
        }

        if (isDead == true)
        {
            anim.SetTrigger("isDead");
        }
    }
}
