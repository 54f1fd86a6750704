using UnityEngine;

/// <summary>
/// Melee hitbox that lasts until its first physics step: FixedUpdate destroys it after that step's
/// trigger checks, so only overlaps found at spawn can hurt.
/// </summary>
public class scrEnemyBoxCol : MonoBehaviour
{
    int damage = 20;

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        scrPlayerMovement PJ = hitInfo.GetComponent<scrPlayerMovement>();

        if (PJ != null)
        {
           
            PJ.TakeDamage(damage);
            // Removed on hit so one swing damages only once.
            Destroy(gameObject);

        } 

    }

    void FixedUpdate()
    {
        Destroy(gameObject);
    }
}
