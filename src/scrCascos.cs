/*
 * Collectible that, when touched by a player, plays its clip on the game controller's UI audio
 * source, adds one to the controller's counter, flags the UI script and removes itself. It is also
 * removed once no camera renders it.
 */
using UnityEngine;

public class scrCascos : MonoBehaviour
{

    scrControl ScrControl;
    scrControlUI ScrControlUI;
    public AudioClip CascClip;

    // Start is called before the first frame update
    void Start()
    {
        // Both scripts must sit on the object found by the GameController tag.
        ScrControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<scrControl>();
        ScrControlUI = GameObject.FindGameObjectWithTag("GameController").GetComponent<scrControlUI>();
    }

    void OnTriggerEnter2D(Collider2D hitInfo)
    {
        if (hitInfo.tag == "Player")
        {
            scrPlayerMovement PJ = hitInfo.GetComponent<scrPlayerMovement>();

            if (PJ != null)
            {
                ScrControl.UI.clip = CascClip;
                ScrControl.UI.Play();
                
                ScrControl.NCascs++;

                ScrControlUI.getCasc = true;

                Destroy(gameObject);
            }
        }
    
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
