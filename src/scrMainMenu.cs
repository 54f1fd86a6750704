/*
 * Main menu that hides the cursor, fades in and keeps the start button selected; ChangeScene fades
 * to black, plays a sound, lowers the music and loads levelName after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class scrMainMenu : MonoBehaviour
{
    public Button btnStart;
    public string levelName;
    AudioSource[] aSource;
    AudioSource SE, BGM;

    public GameObject blackTransitor, EventSystem;
    EventSystem ES;

    void Start()
    {
        Cursor.visible = false;

        aSource = GetComponents<AudioSource>();
        // Needs at least two AudioSources on this object: the first for effects, the second for
        // music.
        SE = aSource[0]; BGM = aSource[1];
        

        blackTransitor.GetComponent<Animator>().SetTrigger("goWhite");

        btnStart.Select();

        ES = EventSystem.GetComponent<EventSystem>();
        
    }

    void Update()
    {
       
        // Reselects the start button whenever selection is lost, so keyboard or pad navigation
        // always has a target.
        if (ES.currentSelectedGameObject == null)
        {
            ES.SetSelectedGameObject(btnStart.gameObject);
        } 

    }

    public void ChangeScene()
    {
        StartCoroutine("changeSceneEnum");
        StartCoroutine("MusicVolDown");
    }

    IEnumerator changeSceneEnum()
    {
        // Stops navigation so the selection cannot move during the transition.
        EventSystem.GetComponent<EventSystem>().sendNavigationEvents = false;

        blackTransitor.GetComponent<Animator>().SetTrigger("goBlack");
        SE.Play();

        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(levelName);
    }

    IEnumerator MusicVolDown()
    {
        float mv = BGM.volume;

        // Volume drops by 0.1 every 0.1 s; from 1 it fades in about a second, well within the 3 s
        // wait before loading.
        while(mv >0)
        {
            BGM.volume = mv;
            yield return new WaitForSeconds(0.1f);
            mv -= 0.1f;

        }

        
    }
}
