using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scenes hold: the ballistics screen, the settings panels and the
/// targets that bullets hit.
/// </summary>
public static class Scene
{
    public static BalisticController balistic;
    public static Settings settings;

    static readonly HashSet<int> Sliders = new HashSet<int> { 4, 5, 6, 7 };
    static readonly HashSet<int> Dropdowns = new HashSet<int> { 0, 13, 18, 21, 23, 38 };
    static readonly HashSet<int> Plain = new HashSet<int> { 1, 2, 3, 9, 14, 15, 16, 17, 19, 20, 26, 27, 28, 29, 36, 37, 125, 135, 136 };

    public static void BuildScreens()
    {
        GameObject canvas = new GameObject("Canvas");
        GameObject game = new GameObject("Game");
        foreach (System.Type t in new[] { typeof(Main), typeof(HowTo), typeof(Scope), typeof(Setup), typeof(Meteo), typeof(Table),
            typeof(Calculator), typeof(TableCreator), typeof(Balistic), typeof(SettingsParam) })
            game.AddComponent(t);

        GameObject[] options = new GameObject[137];
        for (int i = 0; i < options.Length; i++)
        {
            options[i] = Child(canvas, "optionBalistic" + i);
            if (Sliders.Contains(i)) options[i].AddComponent<Slider>();
            else if (Dropdowns.Contains(i)) { options[i].AddComponent<Dropdown>(); Child(options[i], "Label").AddComponent<Text>(); }
            else if (!Plain.Contains(i)) options[i].AddComponent<Text>();
        }
        // Slider ranges as the handlers read them: BC in hundredths, weight in grains, velocity
        // in fps, zero range in hundreds.
        SetRange(options[4], 0, 100);
        SetRange(options[5], 0, 1000);
        SetRange(options[6], 1000, 4000);
        SetRange(options[7], 0, 10);
        options[0].GetComponentInChildren<Text>().text = Main.NameRifleValue;
        balistic = canvas.AddComponent<BalisticController>();
        balistic.optionBalistic = options;

        GameObject[] panels = new GameObject[9];
        for (int i = 0; i < panels.Length; i++)
            panels[i] = Child(canvas, "optionPanels" + i);
        panels[7].AddComponent<Dropdown>();
        Child(panels[7], "Label").AddComponent<Text>();
        settings = canvas.AddComponent<Settings>();
        settings.optionPanels = panels;
        settings.countText = Child(canvas, "countText").AddComponent<Text>();

        GameObject turbine = new GameObject("Turbine");
        turbine.AddComponent<AS_rotation>().Speed = new Vector3(0, 0, 5);
        Child(new GameObject("Soldier"), "Ragdoll").AddComponent<AS_RagdollReplace>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void SetRange(GameObject go, float min, float max)
    {
        Slider s = go.GetComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
    }

    /// <summary>
    /// A target standing at position: its root holds the DamageManager; the body, the head and an
    /// obstacle two metres to its right each have a collider and a hit sound.
    /// </summary>
    public static DamageManager BuildTarget(Vector3 position)
    {
        GameObject root = new GameObject("Target");
        root.transform.position = position;
        DamageManager damage = root.AddComponent<DamageManager>();
        Part<Hit_Body>(root, "Body", new Vector3(0, 1, 0), 0.3f, 1.4f, "body_hit");
        Part<Hit_Head>(root, "Head", new Vector3(0, 1.85f, 0), 0.15f, 0.3f, "head_hit");
        Part<Hit_Normal>(root, "Obstacle", new Vector3(2, 1, 0), 0.5f, 2f, "ricochet");
        return damage;
    }

    static void Part<T>(GameObject root, string name, Vector3 local, float radius, float height, string sound) where T : AS_BulletHiter
    {
        GameObject go = Child(root, name);
        go.transform.localPosition = local;
        T hiter = go.AddComponent<T>();
        // Hit_Body and Hit_Head require their collider; the obstacle gets one here.
        CapsuleCollider c = go.GetComponent<CapsuleCollider>() ?? go.AddComponent<CapsuleCollider>();
        c.radius = radius;
        c.height = height;
        hiter.Sounds = new[] { new AudioClip { name = sound } };
    }

    public static AS_Bullet Fire(Vector3 from, Vector3 to, int damage)
    {
        GameObject go = new GameObject("Bullet");
        go.transform.position = from;
        go.transform.rotation = Quaternion.LookRotation(to - from);
        AS_Bullet bullet = go.AddComponent<AS_Bullet>();
        bullet.Damage = damage;
        return bullet;
    }
}
