/*
 * Runs the story step held in Story when Events is called: 1 plays the current music, 2 switches
 * to BGMclip[1], 3 fades to the Menu scene; other values do nothing.
 */
using UnityEngine;

public class scrStoryControl : MonoBehaviour {
    private scrControl Control;
    public int Story;

    void Start() {
        Control = GameObject.FindGameObjectWithTag("GameController").GetComponent<scrControl>();
        Story = 0;
    }

    public void Events() {
        switch (Story) {
            case 1:
                Control.Music.Play();
                break;
            case 2:
                Control.Music.clip = Control.BGMclip[1];
                Control.Music.Play();
                break;
            case 3:
                Control.StartCoroutine(Control.SelectStage("Menu"));
                break;
        }
    }
}
