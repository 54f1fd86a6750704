using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plays a list of sentences, each written "side|voice|text", e.g. "L|2|Hello" shows the left
/// speaker, plays audioVoices[2] and types "Hello".
/// </summary>
public class DialogManager : MonoBehaviour
{
    public GameObject CanvasDialogue;
    public GameObject BlackTransition;
    //--------------------------------------------------
    //LEFT CHARACTER
    public GameObject SpeakerL;
    public Image sprL;
    public Animator SpkLanim;
    public GameObject NameL;
    public Text TextNameL;
    public bool LisTalking;
    //--------------------------------------------------
    //RIGHT CHARACTER
    public GameObject SpeakerR;
    public Image sprR;
    public Animator SpkRanim;
    public bool RisTalking;
    public GameObject NameR;
    public Text TextNameR;
    //--------------------------------------------------
    public TextMeshProUGUI TextDisplay;
    public GameObject NextButton;
    private Button infoNextButton;
    public DialogTrigger Trigger;
    //Audios
    private AudioSource[] asources;
    private AudioSource aSource;
    public AudioClip[] audioVoices;

    public string[] sentences;
    public int index;
    private float TypingVelocity;
    private bool SpeakL;
    private bool StartDialogue;
    private static bool ReadStateMachine;
    
    //--------------------------------------------------------------------------
    void Start()
    {
        StartDialogue = false;
        ReadStateMachine = false;

        asources = GetComponents<AudioSource>();
        // Needs at least two AudioSources on this object; voices use the second, index 1.
        aSource = asources[1];
        //Buttons
        NextButton.SetActive(false);
        infoNextButton = NextButton.GetComponent<Button>();
        //Get sprite componet from right character and text componet from name
        sprR = SpeakerR.GetComponent<Image>();
        // TextNameR and TextNameL must already be assigned in the inspector, or these calls fail.
        TextNameR = TextNameR.GetComponent<Text>();
        NameR.SetActive(false);
        //Same as above with the left character
        sprL = SpeakerL.GetComponent<Image>();
        TextNameL = TextNameL.GetComponent<Text>();
        NameL.SetActive(false);

        // These null checks come after SpeakerL and SpeakerR were already used above, so both must
        // be assigned anyway.
        if (SpeakerL != null) {SpkLanim = SpeakerL.GetComponent<Animator>();}
        if (SpeakerR != null) {SpkRanim = SpeakerR.GetComponent<Animator>();}
    }

    //Update Text, Skip Text, Check if LisTalks or RiSTalks should be true
    void Update()
    {
        if (Trigger != null)
        {
            // When the typed text equals the full sentence, typing is done: show Next and stop
            // both talk animations.
            if (TextDisplay.text == sentences[index].Split('|')[2])
            {
                NextButton.SetActive(true);
                infoNextButton.Select();
                LisTalking = false;
                RisTalking = false;
            }

            // Holding Fire1 halves the delay every frame, so typing speeds up the longer it is
            // held; releasing resets it to two frames' worth of time.
            if (Input.GetButton("Fire1"))
            {
                TypingVelocity /= 2;
            }
            else 
            {
                TypingVelocity = 2f * Time.deltaTime;
            }
                
            StateMachine();
        }
    }

    //Typing Func
    public IEnumerator Type()
    {
        // The delay is read before each letter, so speed changes take effect mid-sentence.
        foreach (char letter in sentences[index].Split('|')[2].ToCharArray())
        {
            TextDisplay.text += letter;
            yield return new WaitForSeconds(TypingVelocity);
        }
    }

    //Next Dialogue Func, Deactivate next button and shows if it comes to an end
    public void NextSentence()
    {
        NextButton.SetActive(false);
        // The last sentence closes the dialog, restores music, and destroys the trigger so it
        // cannot start again.
        if (index < sentences.Length - 1)
        {
            index++;
            TextDisplay.text = string.Empty;
            StartCoroutine(Type());
            SelectVoice();
        }
        else
        {
            scrControl.Instance.Player.isDialog = false;
            TextDisplay.text = string.Empty;
            NextButton.SetActive(false);
            CanvasDialogue.SetActive(false);
            scrControl.Instance.StartCoroutine("MusicVolUp");
            // index resets to 0 so the WhoTalks call below reads a valid sentence after closing.
            index = 0;
            ReadStateMachine = false;
            Destroy(Trigger.gameObject);
        }
    WhoTalks();
    }

    //--------------------------------------------------------------------------
    #region
    //DIALOG SYSTEM FUNCIONS

    //Checks if left character is below onSpeakerL as true(means that is the first chacater to speak);
    public void WhoTalks()
    {
        // Any first field other than "L" counts as the right speaker.
        if (sentences[index].Split('|')[0] == "L")
        {
            SpeakL = true;
        }
        else
        {
            SpeakL = false;
        }
    WhoRTalkin();
    
    }

    //Compare if left character is true then activate both images and turn the black the inactive
    //else turn ative and turn black all others
    private void WhoRTalkin()
    {
        if (SpeakL == true)
        {
            NameL.SetActive(true);
            NameR.SetActive(false);
            LisTalking = true;
            // The silent speaker is dimmed to grey (155) while the speaker is drawn at full white.
            sprR.color = new Color32(155,155,155,255);
            sprL.color = new Color32(255,255,255,255);
        }
        else
        {
            NameR.SetActive(true);
            NameL.SetActive(false);
            RisTalking = true;
            sprR.color = new Color32(255,255,255,255);
            sprL.color = new Color32(155,155,155,255);
        }
    }

    //Switch to turn on the corrent audio, According to the coded dialogs
    //For example: 0 means dialog / 1 means grunt 1 and so on...
    public void SelectVoice()
    {
        // Voice codes outside "0" to "5" play nothing; audioVoices needs six clips to cover them
        // all.
        switch (sentences[index].Split('|')[1])
        {
            case "0":
            aSource.clip = audioVoices[0];
            aSource.Play();
            break;

            case "1":
            aSource.clip = audioVoices[1];
            aSource.Play();
            break;

            case "2":
            aSource.clip = audioVoices[2];
            aSource.Play();
            break;

            case "3":
            aSource.clip = audioVoices[3];
            aSource.Play();
            break;

            case "4":
            aSource.clip = audioVoices[4];
            aSource.Play();
            break;

            case "5":
            aSource.clip = audioVoices[5];
            aSource.Play();
            break;
        }
    }
    #endregion
    //--------------------------------------------------------------------------

    //Starting the whole neat dialogue call on the trigger script
    public IEnumerator startingDialogue()
    {
        // Waits two seconds before the canvas opens and typing starts.
        yield return new WaitForSeconds(2);
        CanvasDialogue.SetActive(true);
        StartCoroutine(Type());
        SelectVoice();
        WhoTalks();
        StartDialogue = true;
        // Animator triggers only fire once this is set, so they are never sent before the dialog
        // opens.
        ReadStateMachine = true;
    }

    //Simple animation changes, between the idle and talking animations
    private void StateMachine()
    {
        // Triggers are set every frame while the dialog is running; both animators must be
        // present.
        if (ReadStateMachine == true)
        {
            if (LisTalking == true)
            {
                SpkLanim.SetTrigger("TALK");
            }
            else 
            {
                SpkLanim.SetTrigger("IDLE");
            }

            if (RisTalking == true)
            {
                SpkRanim.SetTrigger("TALK");
            }
            else 
            {
                SpkRanim.SetTrigger("IDLE");
            }
        }
    }
}
