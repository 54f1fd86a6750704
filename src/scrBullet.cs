/*
 * Projectile moving along its local right at 30 plus the player's horizontal speed, so it outruns
 * a running player; it deals one damage to a tagged enemy and is destroyed on a hit or 0.3 s after
 * leaving view.
 */
using UnityEngine;

public class scrBullet : MonoBehaviour
{
    public AudioClip Bulletclip;
    float SpdOfBullet = 30;
    float damage = 1;
    public GameObject PSSpark;
    private float speed;
    private Rigidbody2D rb;

    private void Start()
    {
        speed = SpdOfBullet + Mathf.Abs(scrControl.Instance.Player.rb2d.velocity.x); 
        rb = GetComponent<Rigidbody2D>();
        scrControl.Instance.SE.clip = Bulletclip;
        scrControl.Instance.SE.PlayOneShot(Bulletclip);
    }

    private void Update() 
    {
        // Speed is recomputed every frame, so a player moving at -8 on x gives 38; the bullet
        // follows the player's current speed, not the speed at firing.
        speed = SpdOfBullet + Mathf.Abs(scrControl.Instance.Player.rb2d.velocity.x); 
        if (rb != null)
        {
            rb.velocity = transform.right * speed;
        }

    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        if(hitInfo.CompareTag("Enemies") || hitInfo.CompareTag("SpawnedEnemies"))
        {
            scrEnemy EnemyH = hitInfo.GetComponent<scrEnemy>();

            if (EnemyH != null)
            {
                EnemyH.TakeDamage(damage);
                Destroy(gameObject);  
            }
        }
        

    }
    private void OnBecameInvisible() 
    {
        Destroy(this.gameObject, 0.3f);
    }
    private void OnDestroy() 
    {
        // A spark spawns on every destruction, whether from a hit or from leaving the screen, but
        // not while the scene closes.
        if (gameObject.scene.isLoaded)
        {
            Instantiate(PSSpark, this.transform.position, Quaternion.identity);
        }
    }
    
}
