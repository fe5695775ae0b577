// The start: does the Unity host's part. Builds the world (Game), loads scene 0, then reads one command a line
// from stdin and prints the screen on `show` and at the end of input. An optional argument seeds Random.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // UTF-8 output lets the Japanese text print as is.
        Console.OutputEncoding = Encoding.UTF8;
        Game.Build();
        // The seed is parsed as an int; an argument that is not a number throws FormatException
        // before any scene loads.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        SceneManager.LoadScene(Game.TitleScene);
        // LoadScene only requests the scene, and this Step builds Title and runs its first frame,
        // so the first command already sees Title.
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
        Console.Write(Show());
    }

    /// <summary>press NAME | hold NAME SECONDS | axis NAME VALUE | click NAME [N] | wait SECONDS | show; # starts a comment</summary>
    public static void Command(string line)
    {
        // Text after # is dropped and the rest is split on whitespace. For example, "hold
        // Horizontal 0.5 # walk" gives hold, Horizontal, 0.5, and blank or comment-only lines do
        // nothing.
        var words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Invariant culture makes "0.5" parse in any locale. A missing word throws
        // IndexOutOfRangeException and a non-number throws FormatException, and Main does not
        // catch either.
        float Number(int i) { return float.Parse(words[i], CultureInfo.InvariantCulture); }
        switch (words[0])
        {
            case "press": Host.Press(words[1]); break;
            case "hold": Host.Hold(words[1], Number(2)); break;
            case "axis": Host.SetAxis(words[1], Number(2)); break;
            // The count is truncated to an int, so "click X 2.9" clicks the second active X.
            case "click": if (!Host.Click(words[1], words.Length > 2 ? (int)Number(2) : 1)) Console.WriteLine("no active button: " + line); break;
            // Host.Run turns seconds into frames at 60 per second, so "wait 0.5" runs 30 frames.
            case "wait": Host.Run(Number(1)); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>The screen: the scene, the player's position, then what is visible, as path: text.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== scene: " + SceneManager.GetActiveScene().name);
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null) sb.AppendLine("player: " + player.transform.position + (player.GetComponent<Control>().enabled ? ", control on" : ", control off"));
        // Roots are walked in creation order from a snapshot, each listed with its children under
        // it.
        foreach (var g in Host.Objects.Where(g => g.transform.parent == null).ToList()) Walk(g, g.name, sb);
        return sb.ToString();
    }

    private static void Walk(GameObject g, string path, StringBuilder sb)
    {
        // activeSelf is checked, and returning here also skips the whole subtree of an inactive
        // object.
        if (!g.activeSelf) return;
        var renderer = g.GetComponent<MeshRenderer>();
        var text = g.GetComponent<Text>();
        var image = g.GetComponent<Image>();
        var mesh = g.GetComponent<TextMesh>();
        var sprite = g.GetComponent<SpriteRenderer>();
        var slider = g.GetComponent<Slider>();
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == g) sb.AppendLine(path + ": (selected)");
        // An image is listed as [sprite name], with a tint only when not white. Disabled,
        // sprite-less or fully transparent images are skipped.
        if (image != null && image.enabled && image.sprite != null && image.color.a > 0)
            sb.AppendLine(path + ": [" + image.sprite.name + Tint(image.color) + "]");
        if (text != null && text.enabled && text.text != "") sb.AppendLine(path + ": " + text.text);
        if (slider != null) sb.AppendLine(path + ": [" + slider.value + "/" + slider.maxValue + "]");
        if (sprite != null && sprite.enabled && sprite.sprite != null) sb.AppendLine(path + " " + g.transform.position + ": [" + sprite.sprite.name + "]");
        // A TextMesh prints only when its object has no MeshRenderer or has an enabled one.
        if (mesh != null && mesh.text != "" && (renderer == null || renderer.enabled)) sb.AppendLine(path + " " + g.transform.position + ": " + mesh.text);
        foreach (Transform child in g.transform) Walk(child.gameObject, path + "/" + child.name, sb);
    }

    private static string Tint(Color c)
    {
        // For example, Color(1, 0.5, 0) prints " rgba(1, 0.5, 0, 1)", and white adds nothing.
        return c == Color.white ? "" : string.Format(CultureInfo.InvariantCulture, " rgba({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
    }
}
