/*
 * Pickup: any collider carrying scrPlayerMovement receives GetGun(1), and the pickup then removes
 * itself.
 */
using UnityEngine;

public class scrItemGun : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D hitInfo) 
    {
        scrPlayerMovement player = hitInfo.GetComponent<scrPlayerMovement>();
 
        if (player != null)
        {
            player.GetGun(1);
            Destroy(gameObject);
        }
    }
}
