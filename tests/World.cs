// Test helpers: each test starts a new world from Play's own scenes, prefabs and data, and drives it with
// Play's typed commands through the stand-in's frame loop. The engine and StaticBeen are static: no parallel runs.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World
{
    protected World()
    {
        // xUnit makes a new instance for each test, so every test starts from NewWorld(1).
        NewWorld(1);
    }

    /// <summary>A fresh world: StaticBeen back to its start values (the runtime runs a type initializer once only).</summary>
    protected static void NewWorld(int seed)
    {
        // Arrays become empty, value types and generic types become new default instances, and all
        // other reference types become null, including strings. A generic type with no
        // parameterless constructor makes Activator throw.
        foreach (var f in typeof(StaticBeen).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            f.SetValue(null, f.FieldType.IsArray ? global::System.Array.CreateInstance(f.FieldType.GetElementType(), 0)
                : f.FieldType.IsValueType || f.FieldType.IsGenericType ? global::System.Activator.CreateInstance(f.FieldType) : null);
        // The few start values that are not the defaults are set again here.
        StaticBeen.SetStartSw(true);
        StaticBeen.SetPlayerLv(1);
        StaticBeen.SetPlayerMaxExp(100);
        Game.Build();
        // Seeded after Game.Build, so draws from here on depend only on the seed.
        Random.InitState(seed);
    }

    protected static void Run(params string[] commands)
    {
        // Commands run in order; waits advance the game time.
        foreach (var c in commands) Program.Command(c);
    }

    protected static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        // One step so the loaded scene's objects can be found.
        Host.Step();
    }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
    protected static Player System { get { return GameObject.Find("System").GetComponent<Player>(); } }
    protected static GameObject Me { get { return GameObject.FindGameObjectWithTag("Player"); } }
    protected static bool ControlOn { get { return Me.GetComponent<Control>().enabled; } }

    /// <summary>A component on the canvas, by path below it.</summary>
    protected static T Hud<T>(string path)
    {
        var t = GameObject.FindGameObjectWithTag("Canvas").transform;
        // A wrong path segment gives null and fails at the next lookup.
        foreach (var name in path.Split('/')) t = t.FindChild(name);
        return t.GetComponent<T>();
    }

    protected static string HudText(string path) { return Hud<Text>(path).text; }

    protected static GameObject[] People { get { return GameObject.FindGameObjectsWithTag("Person"); } }
    protected static UwasaFlow Flow(GameObject person) { return person.transform.FindChild("sotai").GetComponent<UwasaFlow>(); }

    /// <summary>From the stage select to the first area with control on (opening, intro lines, guide).</summary>
    protected static void StartStage()
    {
        Load(Game.StageSelectScene);
        Run("press Submit", "wait 3", "press Submit", "wait 1.5", "press Submit", "wait 0.3");
        while (StaticBeen.GetSpeakSw()) Run("press Submit", "wait 0.2");
        // Then waits for the guide and closes it.
        Run("wait 1.5", "press Submit", "wait 0.5");
    }

    /// <summary>Puts the player beside a person (or the wrestler), inside its talk trigger.</summary>
    protected static void StandBy(GameObject target)
    {
        // 1.5 units south of the target, inside its talk trigger.
        Me.transform.position = target.transform.position + new Vector3(0, 0, -1.5f);
        Run("wait 0.1");
    }

    protected static void PickUp(Uwasa uwasa)
    {
        Me.GetComponent<UwasaAdd>().uwasa = uwasa;
        // The wait lets the player take the rumour as a card.
        Run("wait 0.1");
    }

    protected static GameObject[] Cards { get { return GameObject.FindGameObjectsWithTag("Uwasa"); } }
}
