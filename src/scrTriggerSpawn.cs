/*
 * Player-entered trigger that gives the shared spawner in scrControl this trigger's enemy list,
 * rate and cap, turns it on or off by SpawnOn, then destroys itself.
 */
using UnityEngine;

public class scrTriggerSpawn : MonoBehaviour
{
    public bool SpawnOn;
    public GameObject[] Enemy;
    public float spawnRate = 0.2f;
    public int MaxEnemies = 7;
    private AudioSource SE;

    void Start()
    {
        SE = GetComponent<AudioSource>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // The rate is set on any Player-tagged entry; the other settings and the self-destruct
            // also need scrPlayerMovement.
            scrControl.Instance.Spawner.spawnRate = spawnRate;
            scrPlayerMovement player = collision.GetComponent<scrPlayerMovement>();
            if (player != null)
            {
                if (SE != null)
                    SE.Play();
                scrControl.Instance.Spawner.Enemy = Enemy;
                scrControl.Instance.Spawner.MaxEnemies = MaxEnemies;
                if (SpawnOn == true)
                {
                    scrControl.Instance.Spawner.enabled = true;
                }
                else 
                {
                    scrControl.Instance.Spawner.enabled = false;
                }
                Destroy(gameObject);
            }
        }
    }
}
