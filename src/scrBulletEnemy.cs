/*
 * Flies an enemy bullet straight along its facing and, on reaching a player who is not invincible,
 * deals 20 damage and disappears; it is also removed once no camera renders it.
 */
using UnityEngine;

public class scrBulletEnemy : MonoBehaviour
{
    private Rigidbody2D rb;
    [SerializeField] public float speed = 3f;
    int damage = 20;


    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        // Speed is read here rather than at spawn, so a value set just after Instantiate still
        // takes effect.
        rb.velocity = transform.right * speed;
    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        if (hitInfo.CompareTag("Player"))
        {
            scrPlayerMovement PJ = hitInfo.GetComponent<scrPlayerMovement>();
            if (PJ != null)
            {
                if(!PJ.isInvencible)
                {
                    PJ.TakeDamage(damage);
                    Destroy(gameObject);
                }
            }

        }

    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

}
