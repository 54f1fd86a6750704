/*
 * On a Player-tagged trigger entry, finds the GameController-tagged scrControl, puts newMusic on
 * its Music source and starts it playing.
 */
using UnityEngine;

public class scrChangeMusic : MonoBehaviour {
    private scrControl Control;
    public AudioClip newMusic;

    void Start() {
        Control = null;
    }

    void ChangeMusic() {
        Control.Music.clip = newMusic;
        Control.Music.Play();
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player") {
            Control = GameObject.FindGameObjectWithTag("GameController").GetComponent<scrControl>();
            ChangeMusic();
        }
    }
}
