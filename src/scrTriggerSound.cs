/*
 * Plays its sound once when the player enters, then destroys itself after the clip's length.
 */
using UnityEngine;

public class scrTriggerSound : MonoBehaviour
{
    private BoxCollider2D col;
    private AudioSource SE;
    private void Start() 
    {
        col = GetComponent<BoxCollider2D>();
        SE = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter2D(Collider2D hitInfo) 
    {
        if (hitInfo.gameObject.tag == "Player")
        {
            SE.Play();
            // Removing the collider keeps a re-entry from replaying the sound while the clip
            // plays.
            Destroy(col);
            Invoke("destroyOnFinish",SE.clip.length);
        }
    }
    void destroyOnFinish()
    {
        Destroy(gameObject); 
    }
}
