/*
 * Game controller that lives for the whole run. The first instance becomes the static Instance and
 * survives scene loads. Later copies hand their scene's player to it and destroy themselves. Start
 * clears PlayerPrefs, loads Lives, and caches the sibling spawner, UI and dialog components and
 * the four AudioSources. Coroutines fade music in 0.1 steps and fade to black before a scene load.
 * Helper methods remove tagged enemies and enemy shots, switch the static scrEnemy.isActive flag
 * and store Lives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class scrControl : MonoBehaviour {
    /**AUDIO_MANAGER**/
    public AudioClip[] BGMclip;
    public AudioClip SEclip;
    public AudioSource[] ASource;
    public AudioSource Music;
    public AudioSource Voice;
    public AudioSource SE;
    public AudioSource UI;

    /**SING LENGTON--------------------------------------------**/
    public static scrControl Instance { get; private set; }

    void Awake() {
        //Para hacer singlenton
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            // A reloaded stage hands its new player to the surviving controller.
            Instance.Player = GameObject.FindGameObjectWithTag("Player").GetComponent<scrPlayerMovement>();
            Destroy(gameObject);
        }
    }

    /**OTHER CLASSES RELATED**/
    public scrControlUI ControlUI; //Control
    public DialogManager DManager; //dialog Manager
    public scrPlayerMovement Player; //player
    public scrSpawner Spawner; //spawner

    /**SAVED VARIABLES**/
    public int Lives;
    public int NCascs;


    void Start() {
        PlayerPrefs.DeleteAll();

        // Follows DeleteAll, so this read finds no key and returns the default of 3.
        LoadVariables();

        Spawner = GetComponent<scrSpawner>();
        ControlUI = GetComponent<scrControlUI>();
        DManager = GetComponent<DialogManager>();
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<scrPlayerMovement>();

        ASource = GetComponents<AudioSource>();

        // Needs at least four AudioSource components on this object; their component order decides
        // which one becomes Music, Voice, SE and UI.
        Music = ASource[0];
        Voice = ASource[1];
        SE = ASource[2];
        UI = ASource[3];
        
        Music.clip = BGMclip[0];
    }//Start

    public IEnumerator MusicVolDown() {
        // Writes the volume before each step, so the result trails the counter: from 1.0 it sets
        // 1.0, 0.9 … 0.1 over about one second and stops when the counter falls to about 0.
        float mv = Music.volume;
        while (mv > .05f) {
            Music.volume = mv;
            yield return new WaitForSeconds(.1f);
            mv -= .1f;
        }
    }

    public IEnumerator MusicVolUp() {
        // Same stepping as MusicVolDown in reverse: 0.1 per 0.1 s, with the volume written one
        // step behind the counter until it reaches 1.
        float mv = Music.volume;
        while (mv < 1f) {
            Music.volume = mv;
            yield return new WaitForSeconds(.1f);
            mv += .1f;
        }
    }

    /**STAGE SELECTION---------------------------------**/
    public IEnumerator SelectStage(string levelName) {
        // Clears a pending white fade first, because scrControlUI handles GoWhite after GoBlack
        // and would reset the goBlack trigger; the 3 s wait lets the fade play before the load.
        ControlUI.GoWhite = false;
        ControlUI.GoBlack = true;
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(levelName);
    }

    /**Reestart current scene**/
    public void ResetStage() {
        // Only reloads once the player's death coroutine has set isDead2; timeScale goes back to 1
        // because enumDead slowed it to 0.3 and the setting carries over scene loads.
        if (Player.isDead2) {
            Time.timeScale = 1f;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    /**Destroy enemies in actual scene**/
    public void DestroyAllEnemies() {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("SpawnedEnemies");
        for (int i = 0; i < enemies.Length; i++) {
            Destroy(enemies[i]);
        }
    }

    public void ActivedEnemies(bool active) {
        // One object tagged Enemies is enough to allow the change; the flag is a single static
        // value on scrEnemy, not a per-enemy field.
        GameObject genemies = GameObject.FindGameObjectWithTag("Enemies");
        if (genemies != null) {
            scrEnemy.isActive = active;
        }
    }

    public void DestroyAllGunshots() {
        GameObject[] gunshots = GameObject.FindGameObjectsWithTag("GunshotEnemy");
        for (int i = 0; i < gunshots.Length; i++) {
            Destroy(gunshots[i]);
        }
    }


    public void SaveVariables() {
        PlayerPrefs.SetInt("Lives", Lives);
    }

    /**load saved variables**/
    void LoadVariables() {
        Lives = PlayerPrefs.GetInt("Lives", 3);
    }
}
