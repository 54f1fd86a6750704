using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh with the example's scenes registered.</summary>
public abstract class GameTest {
    protected GameTest() {
        Host.Reset();
        Scenes.Register();
    }

    protected static void Load(string scene) {
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>Holds the input for that many frames.</summary>
    protected static void Run(int frames, params string[] input) {
        Host.Hold(input);
        Host.Frame(frames);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static scrPlayerMovement Player => GameObject.FindGameObjectWithTag("Player").GetComponent<scrPlayerMovement>();
    protected static GameObject Cam => GameObject.FindGameObjectWithTag("MainCamera");

    /// <summary>Moves the player, and the camera with it, as walking there would.</summary>
    protected static void Teleport(float x, float y) {
        Player.transform.position = new Vector3(x, y, 0);
        Cam.transform.position = new Vector3(x + 1, Cam.transform.position.y, Cam.transform.position.z);
    }

    protected static T Get<T>(object target, string field) => (T)Scenes.Field(target.GetType(), field).GetValue(target);
    protected static void Set(object target, string field, object value) => Scenes.Field(target.GetType(), field).SetValue(target, value);
}
