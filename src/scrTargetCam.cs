/*
 * Each physics step places this object one unit right of and four above the player, at z zero.
 */
using UnityEngine;

public class scrTargetCam : MonoBehaviour
{
    GameObject Player;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");    
    }

    void FixedUpdate()
    {
        transform.position = new Vector2(Player.transform.position.x + 1, Player.transform.position.y + 4);
    }

   

}
