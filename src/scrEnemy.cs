/*
 * Base for enemies: Awake finds the main camera, its shake and follow scripts and the player, and
 * sets health to 1. Subclasses call TakeDamage, CheckDistance and destroyOnDistance from their own
 * Update and react to isHurt and Health. Destroying an enemy while the camera is held counts
 * toward releasing it.
 */
using UnityEngine;

public class scrEnemy : MonoBehaviour
{
    public bool isDead;
    public float Health;
    public bool isHurt;
    public bool isThrowed, isSpawned;
    public float distanceToPJ;

    [SerializeField]
    public static bool isActive;
    private srcCameraFollow scrCam;
    public scrCameraShake scrCamShake;

    public GameObject player, cam;

    public void Awake()
    {
        Health = 1;

        cam = GameObject.FindGameObjectWithTag("MainCamera");
        scrCam = cam.GetComponent<srcCameraFollow>();
        scrCamShake = cam.GetComponent<scrCameraShake>();

        player = GameObject.FindWithTag("Player");

        isActive = true;
    }

    public void TakeDamage(float damage)
    {

        if (!isDead)
        {

            scrPlayerMovement Player = player.GetComponent<scrPlayerMovement>();
            // While alive, each hit gives the player 0.5 power, held to 0–100, and a soft shake;
            // with starting health 1, two hits of 0.5 bring health to 0.
            Player.Power += 0.5f;

            Player.Power = Mathf.Clamp(Player.Power, 0f, 100f);

            scrCamShake.ShakeAmplitude = .2f;
            scrCamShake.DoShakeCam = true; //cam temblor

            Health -= damage;

            isHurt = true;

        }
    }

    //Cuando se destruye

    void OnDestroy()
    {

        // Counts only while the follow camera is stopped; srcCameraFollow compares this count
        // against its target.
        if (scrCam.Follow == false)
        {
            scrCam.EnemiesDefeated++;
        }
    }

    //Funciones

    public void CheckDistance()
    {
        distanceToPJ = Vector2.Distance(gameObject.transform.position, player.transform.position);

    }

    public void destroyOnDistance(int distance)
    {
        // Only spawned enemies are culled this way; placed ones stay regardless of distance.
        if (distanceToPJ > distance && isSpawned)
        {
            Destroy(gameObject);
        }
    }
}
