/*
 * Checks the main menu: the cursor is hidden and Start stays selected; Submit fades to black,
 * plays a sound, blocks navigation and lowers music, then loads Level once the fade ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest {
    [Fact]
    public void SubmitOnStartFadesAndLoadsTheLevelOnce() {
        Load("Menu");
        Host.Frame();
        var es = EventSystem.current;
        var music = Find("MainMenu").GetComponents<AudioSource>()[1];
        Assert.False(Cursor.visible);
        Assert.True(Find("BlackTransitor").GetComponent<Animator>().GetBool("goWhite"));
        Assert.Equal("BtnStart", es.currentSelectedGameObject.name);

        es.SetSelectedGameObject(null);
        Host.Frame();
        // If the selection is cleared, the next frame selects Start again.
        Assert.Equal("BtnStart", es.currentSelectedGameObject.name);

        Run(1, "Submit");
        Assert.True(Find("BlackTransitor").GetComponent<Animator>().GetBool("goBlack"));
        Assert.True(Find("MainMenu").GetComponents<AudioSource>()[0].isPlaying);
        Assert.False(es.sendNavigationEvents);
        Run(5);
        Assert.Equal(0.9f, music.volume, 3);
        Run(1, "Submit");
        // The second Submit does not restart the fade: the level loads between 147 and 157 frames
        // after the first.
        Run(140);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Run(10);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
    }
}
