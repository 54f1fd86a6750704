using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the example's scenes from stdin, one command a line, printing a status line after each:
///   N [Name ...] [Axis=value ...]   hold those buttons/keys/axes for N frames (none if only N)
///   send OBJECT METHOD              an animation event: SendMessage on that object
///   set OBJECT FIELD VALUE          a field an animation clip keys, on its first component that has it
/// Ends at the end of input or once the application quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            GameObject g = w.Length > 2 ? GameObject.Find(w[1]) : null;
            if (int.TryParse(w[0], out int frames))
            {
                Host.Hold(w.Skip(1).ToArray());
                for (int i = 0; i < frames && !Host.Quit; i++) Host.Frame();
            }
            else if (g != null && w[0] == "send") g.SendMessage(w[2]);
            else if (g == null || w[0] != "set" || w.Length < 4 || !Set(g, w[2], w[3])) Console.WriteLine("cannot: " + line);
            Console.WriteLine(Status());
        }
    }

    static bool Set(GameObject g, string field, string value)
    {
        foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
        {
            FieldInfo f = Scenes.Field(b.GetType(), field);
            if (f == null) continue;
            try { f.SetValue(b, Convert.ChangeType(value, f.FieldType)); }
            catch (FormatException) { return false; }
            return true;
        }
        return false;
    }

    static string Status()
    {
        string s = $"t={Time.time:0.00} scene={SceneManager.GetActiveScene().name}";
        GameObject p = GameObject.FindWithTag("Player");
        if (p != null)
        {
            scrPlayerMovement pm = p.GetComponent<scrPlayerMovement>();
            s += $" player=({p.transform.position.x:0.00},{p.transform.position.y:0.00}) weapon={pm.Weapon} bullets={pm.Bullets}";
        }
        scrControl c = scrControl.Instance;
        scrControlUI ui = c != null ? c.ControlUI : null;
        if (ui != null)
            s += $" lives={ui.txtLifes.text} cascs={ui.txtNCasc.text} health={ui.healthBar.value:0.##}"
                + $" power={ui.powerhBar.value:0.##} bulletbar={ui.BulletBar.value:0}";
        GameObject cam = GameObject.FindWithTag("MainCamera");
        if (cam != null) s += $" cam={cam.transform.position.x:0.00}";
        s += $" enemies={GameObject.FindGameObjectsWithTag("Enemies").Length} spawned={GameObject.FindGameObjectsWithTag("SpawnedEnemies").Length}";
        if (ui != null && c.DManager.CanvasDialogue.activeSelf) s += $" dialog=\"{c.DManager.TextDisplay.text}\"";
        if (ui != null && c.Music.clip != null) s += " music=" + c.Music.clip.name;
        return s;
    }
}
