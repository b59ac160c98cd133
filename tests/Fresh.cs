/*
 * Resets the shared Unity state between tests: the scene, the public static fields of Main, HowTo
 * and BalisticController, the requested scenes, the play flag, instancing, the quad queue, the
 * forest and the sound log. Parallel test runs are turned off for the assembly, since every test
 * uses this one state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a new scene and the game's stored defaults, as a new start of the game.
/// </summary>
public static class Fresh
{
    /// <summary>
    /// Holds the static fields as they were at the first Start, and every Start writes them back.
    /// </summary>
    static Dictionary<FieldInfo, object> stored;

    public static void Start()
    {
        // The invariant culture makes numbers use a point as the decimal separator, in the data
        // files and in the strings the tests assert.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
            if (t.parent == null) Object.DestroyImmediate(t.gameObject);
        if (stored == null)
        {
            stored = new Dictionary<FieldInfo, object>();
            foreach (System.Type t in new[] { typeof(Main), typeof(HowTo), typeof(BalisticController) })
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    stored[f] = f.GetValue(null);
        }
        foreach (var pair in stored) pair.Key.SetValue(null, pair.Value);
        SceneManager.requestedScenes.Clear();
        Application.isPlaying = true;
        SystemInfo.supportsInstancing = true;
        SydaLin.AltTrees.AltTreesQuad.objsToInit.Clear();
        Forest.altTrees = null;
        AudioSource.played.Clear();
    }

    /// <summary>
    /// Runs n player-loop frames of dt seconds each, 1/60 s by default.
    /// </summary>
    public static void Frames(int n, float dt = 1f / 60f)
    {
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame(dt);
    }

    public static string Text(int i) => Scene.balistic.optionBalistic[i].GetComponentInChildren<UnityEngine.UI.Text>().text;
}
