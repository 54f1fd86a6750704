/*
 * Enemy that walks along its negative local right while its body is awake, and is woken once its
 * child scrOnCamera has been seen. On its first player contact it stops, throws one ObjectToSpawn
 * up and to the right after a second, and walks again a second later. That contact also enables
 * scrDestroyobj, so it removes itself after that component's delay.
 */
using System.Collections;
using UnityEngine;

public class scrLemon : MonoBehaviour
{
    private Rigidbody2D rb2d;
    private Animator anim;
    private scrDestroyobj scrDestroy;
    private bool isThrow;
    private bool isStop;
    public bool isWalk;
    private bool Finish;
    public GameObject ObjectToSpawn;
    private scrOnCamera scronCamera;
    private float speed = 3;
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
        scronCamera = GetComponentInChildren<scrOnCamera>();
        scrDestroy = GetComponent<scrDestroyobj>();
        // The self-destruct timer stays off until the player is met, because scrDestroyobj counts
        // from its first Update.
        scrDestroy.enabled = false;
        isWalk = true;
    }

    void Update()
    {
        if (rb2d.IsAwake())
        {
            Movement();
            StateMachine();
        }
        // onCamera never resets, so any later sleep is woken again at once.
        if (rb2d.IsSleeping() && scronCamera.onCamera)
        {
            rb2d.WakeUp();
        }
    }
    private void Movement()
    {
        if (isWalk)
        {
            rb2d.velocity = -transform.right * speed;
        }
        else 
        {
            rb2d.velocity = transform.right * 0;
        }
    }
    private void OnTriggerEnter2D(Collider2D hitInfo) 
    {
        scrPlayerMovement player = hitInfo.GetComponent<scrPlayerMovement>();

        // Finish limits the stop and throw to the first player contact.
        if (Finish == false && player != null)
        {
            isWalk = false;
            isStop = true;
            StartCoroutine("ThrowObject");
            Finish = true;
            scrDestroy.enabled = true;
        }
    }
    IEnumerator ThrowObject()
    {
        yield return new WaitForSeconds(1f);
        // The object spawns 2 units left and 2.5 above, then gets upward and rightward force and a
        // spin.
        GameObject ObjectSpawned = Instantiate(ObjectToSpawn, new Vector2(gameObject.transform.position.x - 2, gameObject.transform.position.y + 2.5f), Quaternion.identity);
        ObjectSpawned.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 650);
        ObjectSpawned.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 400);
        ObjectSpawned.GetComponent<Rigidbody2D>().AddTorque(800);
        yield return new WaitForSeconds(1f);
        isWalk = true;
    }

    //--------------------------------------------------

    private void StateMachine()
    {
        if (isWalk)
        {
            anim.SetBool("isWalk", true);
        }
        if (isStop)
        {
            anim.SetTrigger("isStop");
            isStop = false;
        }
    }
}
