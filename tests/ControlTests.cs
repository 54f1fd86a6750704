/*
 * Drives the loaded level frame by frame and checks the scene controller: one instance survives
 * reloads with its lives and audio roles, reset and stage selection wait for a death or a fade,
 * and its helpers clear, freeze, save and fade music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ControlTests : GameTest {
    [Fact]
    public void OneControllerSurvivesLoadsWithLivesAndAudioRoles() {
        Load("Level");
        Host.Frame();
        var control = scrControl.Instance;
        Assert.Equal(3, control.Lives);
        Assert.Same(control.ASource[0], control.Music);
        Assert.Same(control.ASource[1], control.Voice);
        Assert.Same(control.ASource[2], control.SE);
        Assert.Same(control.ASource[3], control.UI);
        Assert.Same(control.BGMclip[0], control.Music.clip);

        // Loading again must keep the first controller, leave one GameController-tagged object and
        // rebind it to the new Player.
        Load("Level");
        Host.Frame();
        Assert.Same(control, scrControl.Instance);
        Assert.Single(GameObject.FindGameObjectsWithTag("GameController"));
        Assert.Same(Player, control.Player);
        // The HUD bar copies health one frame later, so 42 appears only after Host.Frame.
        Player.health = 42;
        Host.Frame();
        Assert.Equal(42f, control.ControlUI.healthBar.value);
    }

    [Fact]
    public void SelectStageFadesThenLoadsAndResetWaitsForDeath() {
        Load("Level");
        Host.Frame();
        var control = scrControl.Instance;
        // While the player is alive, the reset leaves the same player in place.
        control.ResetStage();
        Host.Frame();
        Assert.Same(control.Player, Player);

        var dead = control.Player;
        // Once isDead2 is set, the reset goes ahead: timeScale returns from 0.3 to 1 and the dead
        // player is destroyed.
        dead.isDead2 = true;
        Time.timeScale = 0.3f;
        control.ResetStage();
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(dead == null);

        control.StartCoroutine(control.SelectStage("Menu"));
        Host.Frame();
        Assert.True(control.ControlUI.GoBlack || Find("BlackTransitor").GetComponent<Animator>().GetBool("goBlack"));
        // The fade lasts 150 frames: after 148 the level is still active, and two more load Menu.
        Run(148);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Run(2);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClearsEnemiesAndShotsFreezesSavesAndStepsMusic() {
        Load("Level");
        Host.Frame();
        var control = scrControl.Instance;
        new GameObject("spawned") { tag = "SpawnedEnemies" };
        new GameObject("shot") { tag = "GunshotEnemy" };
        control.DestroyAllEnemies();
        control.DestroyAllGunshots();
        Host.Frame();
        Assert.Empty(GameObject.FindGameObjectsWithTag("SpawnedEnemies"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("GunshotEnemy"));

        control.ActivedEnemies(false);
        Assert.False(scrEnemy.isActive);
        control.ActivedEnemies(true);
        Assert.True(scrEnemy.isActive);

        control.Lives = 2;
        control.SaveVariables();
        // The fallback 3 differs from the saved 2, so the check fails if nothing was written.
        Assert.Equal(2, PlayerPrefs.GetInt("Lives", 3));

        control.StartCoroutine("MusicVolDown");
        // Volume falls 0.1 every five frames: 1 becomes 0.9 after 5, and after 55 it rests at a
        // 0.1 floor instead of going lower.
        Run(5);
        Assert.Equal(0.9f, control.Music.volume, 3);
        Run(50);
        Assert.Equal(0.1f, control.Music.volume, 3);
        control.StartCoroutine("MusicVolUp");
        Run(5);
        Assert.Equal(0.2f, control.Music.volume, 3);
    }
}
