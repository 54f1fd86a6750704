/*
 * Kills the player on contact by dealing 100 damage to any Player-tagged collider carrying
 * scrPlayerMovement.
 */
using UnityEngine;

public class scrDeadZone : MonoBehaviour
{
    /// <summary>
    /// The stay callback repeats the damage every physics step while the player remains inside,
    /// after the entry hit.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision) 
    {
        if (collision.CompareTag("Player"))
        {
            scrPlayerMovement player = collision.GetComponent<scrPlayerMovement>();

            if (player != null)
            { 
                player.TakeDamage(100);
            }
        }   
    }
    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if (collision.CompareTag("Player"))
        {
            scrPlayerMovement player = collision.GetComponent<scrPlayerMovement>();

            if (player != null)
            { 
                player.TakeDamage(100);
            }
        }   
    }
}
