/*
 * Starts a dialog scene when a Player-tagged collider enters: it removes spawned enemies and enemy
 * shots, stops enemies, puts the player into dialog mode and loads this trigger's names, animator
 * controllers, sentences and voice clips into the controller's dialog manager. It then starts the
 * dialog and lowers the music. When the trigger object is destroyed, it asks the UI for the white
 * fade. If the trigger was entered, it also sets the story step on the scrStoryControl beside it,
 * runs that step, and re-enables enemies and damage.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour {
    private scrStoryControl StoryControl;
    public int numberToStory;
    public string NameL, NameR;
    public RuntimeAnimatorController AnimControllerLeft;
    public RuntimeAnimatorController AnimControllerRight;
    public bool SpeakL;

    public string[] sentences;
    public AudioClip[] audioVoices;

    void Start() {
        // Kept null until the player enters, so OnDestroy runs no story step for a trigger that
        // was never touched.
        StoryControl = null;
    }

    void OnTriggerEnter2D(Collider2D hitInfo) {
        if (hitInfo.gameObject.CompareTag("Player")) {
            // Looked up on this same GameObject, so numberToStory only takes effect when a
            // scrStoryControl sits next to the trigger.
            StoryControl = GetComponent<scrStoryControl>();

            scrControl.Instance.DestroyAllEnemies();
            scrControl.Instance.DestroyAllGunshots();
            scrControl.Instance.ActivedEnemies(false);
            scrControl.Instance.DManager.Trigger = this;
            scrControl.Instance.DManager.sentences = sentences;
            scrControl.Instance.Player.isInvencible = true;
            scrControl.Instance.Player.isDialog = true;
            scrControl.Instance.Player.isShooting = false;
            scrControl.Instance.DManager.SpkLanim.runtimeAnimatorController = AnimControllerLeft;
            scrControl.Instance.DManager.SpkRanim.runtimeAnimatorController = AnimControllerRight;
            scrControl.Instance.DManager.TextNameL.text = NameL;
            scrControl.Instance.DManager.TextNameR.text = NameR;
            scrControl.Instance.DManager.audioVoices = audioVoices;

            // Started by name, so the dialog manager must own a coroutine method called exactly
            // startingDialogue.
            scrControl.Instance.DManager.StartCoroutine("startingDialogue");
            
            scrControl.Instance.StartCoroutine("MusicVolDown");
        }
    }

    void OnDestroy() {
        scrControl.Instance.ControlUI.GoWhite = true;
        if (StoryControl != null) {
            StoryControl.Story = numberToStory;
            StoryControl.Events();
            scrControl.Instance.Player.isInvencible = false;
            scrControl.Instance.ActivedEnemies(true);
        }
    }
}
