/*
 * Drives the HUD from the controller object. Each frame it follows scrControl's current player and
 * hides the GUI during dialog; outside dialog it shows the GUI and quits on Escape. It also writes
 * the Lives and NCascs text and copies health, power and bullets into sliders. Other scripts ask
 * for effects by setting GoBlack, GoWhite or getCasc. StateMachineBehaviour turns each request
 * into an Animator trigger, clears the flag and resets the opposing triggers, so old triggers do
 * not replay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class scrControlUI : MonoBehaviour {
    /**Control hud**/
    private scrPlayerMovement Player;
    private scrControl scrControl;
    private Animator animBlackTran;
    public bool GoBlack;
    public bool GoWhite;
    public bool GoDialogue;

    /**Cat face**/
    private Animator faceAnim;
    public bool isHurtFace;
    public bool isMaxPower;

    /**Panel NumCasc**/
    private Animator animNumCasc;
    public bool getCasc;

    /**txt**/
    public TextMeshProUGUI txtNCasc;
    public GameObject CanvasGUI;
    public TextMeshProUGUI txtLifes;
    public Slider healthBar;
    public GameObject FillHealth;
    public Slider powerhBar;
    public Slider BulletBar;
    public GameObject GUI;
    private float MaxLife = 100f;
    private float MaxPower = 100f;

    void Start() {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<scrPlayerMovement>();
        scrControl = gameObject.GetComponent<scrControl>();
        animBlackTran = GameObject.Find("BlackTransitor").GetComponent<Animator>();
        faceAnim = GameObject.Find("ImgCatFace").GetComponent<Animator>();
        animNumCasc = GameObject.Find("PanelCasc").GetComponent<Animator>();

        healthBar.minValue = 0f;
        healthBar.maxValue = MaxLife;
        healthBar.value = MaxLife;
        powerhBar.minValue = 0f;
        powerhBar.maxValue = MaxLife;
        powerhBar.value = MaxLife;
        BulletBar.minValue = 0f;
        // Reads MaxBullets from the player, so a Player-tagged object must already exist when this
        // Start runs.
        BulletBar.maxValue = Player.MaxBullets;
        BulletBar.value = 0f;
    }

    void Awake() {
        // Set in Awake so the first Update already queues the goWhite trigger.
        GoWhite = true;
    }

    void Update() {
        // Follows the controller's player, which a reloaded stage replaces.
        Player = scrControl.Player;
        // GoDialogue is set again on every frame of a dialog, so goTranslucid is set each Update
        // while the dialog lasts.
        if (Player.isDialog) {
            GoDialogue = true;
            GUI.SetActive(false);
        }
        else {
            GUI.SetActive(true);

            if (Input.GetKey("escape")) {
                Application.Quit();
            }
        }

        //UI
        txtLifes.text = "x" + scrControl.Lives.ToString();
        txtNCasc.text = "x" + scrControl.NCascs.ToString();

        UpdateHealthBar();
        UpdatePowerBar();
        UpdateBulletBar();
        StateMachineBehaviour();
    }

    /**Resources**/
    /************/
    /***HEALTH***/
    /************/
    private void UpdateHealthBar() {
        healthBar.value = Player.health;
        healthBar.value = Mathf.Clamp(healthBar.value, 0f, MaxLife);
        Image img = FillHealth.GetComponent<Image>();
        // Thresholds on the bar value: below 35 is red, from 35 to just under 50 orange, 50 and up
        // green; for example, health 40 fails the first test and gets orange.
        if (healthBar.value < 35f) {
            img.color = new Color32(245, 18, 0, 255);
        }
        else if (healthBar.value < 50f) {
            img.color = new Color32(245, 162, 0, 255);
        }
        else {
            img.color = new Color32(91, 250, 171, 255);
        }
    }

    /************/
    /***POWER***/
    /************/
    private void UpdatePowerBar() {
        powerhBar.value = Player.Power;
        powerhBar.value = Mathf.Clamp(powerhBar.value, 0f, MaxPower);
    }

    /************/
    /***BULLET***/
    /************/
    private void UpdateBulletBar() {
        BulletBar.value = Player.Bullets;
        // The upper bound is read from the player on each call, so a changed MaxBullets applies at
        // once.
        BulletBar.value = Mathf.Clamp(BulletBar.value, 0, Player.MaxBullets);
    }

    private void StateMachineBehaviour() {
        //black transition
        if (GoBlack) {
            // Order matters: if GoBlack and GoWhite are both set in one frame, the white block
            // runs second and resets goBlack, so only goWhite stays pending.
            animBlackTran.SetTrigger("goBlack");
            GoBlack = false;
            animBlackTran.ResetTrigger("goWhite");
        }

        //white transition
        if (GoWhite) {
            animBlackTran.SetTrigger("goWhite");
            GoWhite = false;
            animBlackTran.ResetTrigger("goTranslucid");
            animBlackTran.ResetTrigger("goBlack");
        }

        //dialogue transition
        if (GoDialogue) {
            animBlackTran.SetTrigger("goTranslucid");
            GoDialogue = false;
            animBlackTran.ResetTrigger("goWhite");
        }

        //face
        if (isHurtFace) {
            faceAnim.SetTrigger("Hit");
        }

        if (Player.isMaxPower) {
            faceAnim.SetBool("MaxPower", true);
        }
        else {
            faceAnim.SetBool("MaxPower", false);
        }

        //get casc
        if (getCasc) {
            animNumCasc.SetTrigger("TakeCasc");
            getCasc = false;
        }
    }
}
