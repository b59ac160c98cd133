using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a new scene and the game's stored defaults, as a new start of the game.
/// </summary>
public static class Fresh
{
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerLoop.Clear();
        foreach (System.Type t in new[] { typeof(Main), typeof(HowTo), typeof(BalisticController) })
            t.TypeInitializer?.Invoke(null, null);
        HowTo.tourrelleStaticX = HowTo.tourrelleStaticY = 0;
        HowTo.spotterShow = false;
        SceneManager.requestedScenes.Clear();
        AudioSource.played.Clear();
    }

    public static void Frames(int n, float dt = 1f / 60f)
    {
        for (int i = 0; i < n; i++) PlayerLoop.RunFrame(dt);
    }

    public static string Text(int i) => Scene.balistic.optionBalistic[i].GetComponentInChildren<UnityEngine.UI.Text>().text;
}
