using UnityEngine;

/// <summary>
/// Single-frame melee hitbox; Update destroys it on its first frame, so only overlaps found at
/// spawn can hurt.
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

    void Update()
    {
        Destroy(gameObject);
    }
}
