// Replaces iTween (a tweening library that no registry here serves): Hash and ValueTo only, with linear easing.
// Written from its callers in src/: from -> to over time seconds, onupdate sent to the target each frame,
// then the to value and oncomplete sent to oncompletetarget (default the target). Keys match in any case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable args;
    private float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>().args = args;
    }

    private float Number(string key) { return Convert.ToSingle(args[key]); }

    void Update()
    {
        elapsed += Time.deltaTime;
        float time = args.ContainsKey("time") ? Number("time") : 1;
        float t = time <= 0 ? 1 : Math.Min(1, elapsed / time);
        float value = Number("from") + (Number("to") - Number("from")) * t;
        if (args["onupdate"] is string update) gameObject.SendMessage(update, value);
        if (t < 1) return;
        Destroy(this);
        if (args["oncomplete"] is string complete)
            ((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage(complete);
    }
}
