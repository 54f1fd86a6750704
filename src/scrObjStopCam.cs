/*
 * One-shot trigger: when the player enters, it gives the main camera's srcCameraFollow its enemy
 * count before calling StopFollow, then destroys itself.
 */
using UnityEngine;

public class scrObjStopCam : MonoBehaviour
{
    private srcCameraFollow scrCam;
    public int EnemiesToDefeat;

    private void Start() 
    {
        scrCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<srcCameraFollow>();
    }
    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        if (hitInfo.gameObject.CompareTag("Player"))
        {
            scrCam.EnemiesToDefeat = EnemiesToDefeat;
            scrCam.StopFollow();
            Destroy(gameObject);
        }
    }
}
