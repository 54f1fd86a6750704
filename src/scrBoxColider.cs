/*
 * Melee hit box that deals one damage to any Enemies or SpawnedEnemies collider carrying scrEnemy.
 * When a player is set, a hit also plays an attack sound, bounces that player up if airborne,
 * spawns a spark and removes the box. Update removes it once that player lands; with no player it
 * drops the collider, then the object.
 */
using UnityEngine;

public class scrBoxColider : MonoBehaviour
{
    public AudioClip[] clipSounds;
    public GameObject PSSpark;
    public scrPlayerMovement player;
    float damage = 1;
    private void Awake()
    {
        // The player reference is cleared on wake, so it must be assigned after this for the
        // sound, bounce and spark to happen.
        player = null;
    }

    private void OnTriggerEnter2D(Collider2D hitInfo) 
    {
        if(hitInfo.tag == "Enemies" || hitInfo.tag == "SpawnedEnemies")
        {
            scrEnemy EnemyH = hitInfo.GetComponent<scrEnemy>();

            if (EnemyH != null)
            {
                EnemyH.TakeDamage(damage);

                if (player != null)
                {
                    PlaySound();
                    if(player.isGrounded == false)
                    {
                        player.rb2d.velocity = new Vector2(player.rb2d.velocity.x, 0);
                        // Vertical speed is zeroed first so the bounce doesn't depend on fall
                        // speed; at 50 fps, 800 × 0.02 adds 16 upward.
                        player.rb2d.velocity += Vector2.up * (800 * Time.deltaTime);
                    }
                    Instantiate(PSSpark, this.transform.position, Quaternion.identity);
                    Destroy(this.gameObject, 0.1f);
                }
            }
        }
    }
    private void Update() 
    {
        if (player != null)
        {
            if(player.isGrounded == true)
            {
                Destroy(this.gameObject, 0.1f);
            }
        }
        else 
        {
            Destroy(this.gameObject.GetComponent<BoxCollider2D>(), 0.1f);
            Destroy(this.gameObject, 3);
        }       
    }
    void PlaySound()
    {
        // Attack3 wins over Attack2, and any other hit uses index 1, so three clips are needed.
        if(player.Attack3 == true)
        {
            scrControl.Instance.SE.clip = clipSounds[2];
            scrControl.Instance.SE.PlayOneShot(clipSounds[2]);
        }
        else if(player.Attack2 == true)
        {
            scrControl.Instance.SE.clip = clipSounds[0];
            scrControl.Instance.SE.PlayOneShot(clipSounds[0]);
        }
        else 
        {
            scrControl.Instance.SE.clip = clipSounds[1];
            scrControl.Instance.SE.PlayOneShot(clipSounds[1]);
        }
    }
}
