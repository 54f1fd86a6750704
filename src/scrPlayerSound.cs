/*
 * Plays player sound effects on the controller's shared SE source. Each private method plays one
 * SoundClip entry by a fixed index from 0 to 3, so the array needs at least four clips;
 * PlayOneShot lets the sounds overlap.
 */
using UnityEngine;

public class scrPlayerSound : MonoBehaviour {
    public AudioClip[] SoundClip;

    private void SoundHurt() {
        scrControl.Instance.SE.clip = SoundClip[0];
        scrControl.Instance.SE.PlayOneShot(SoundClip[0]);
    }

    private void SoundFush() {
        scrControl.Instance.SE.clip = SoundClip[1];
        scrControl.Instance.SE.PlayOneShot(SoundClip[1]);
    }

    private void SoundDead() {
        scrControl.Instance.SE.clip = SoundClip[2];
        scrControl.Instance.SE.PlayOneShot(SoundClip[2]);
    }

    private void SoundThrow() {
        scrControl.Instance.SE.clip = SoundClip[3];
        scrControl.Instance.SE.PlayOneShot(SoundClip[3]);
    }
}
