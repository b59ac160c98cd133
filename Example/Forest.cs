/*
 * Builds a small forest scene in code and runs typed commands against it. Build creates the
 * camera, three prototypes, the wind, the AltTrees component and a disabled floating origin, and
 * plants a grid into patch files when the data folder has none. Run maps each command word onto
 * the AltTreesManager's editing, selection, adding, removing and saving calls, and reports the
 * result on the console. Trees are named "patch:id", or "patch:oN" for objects, and Object
 * resolves such a name, or a "copy:n" duplicate, to a transform. Every command except "forest" and
 * "edit" reads the static fields that Build sets, so it needs "forest" first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SydaLin.AltTrees;
using SydaLin.AltTrees.FloatingOrigin;
using SydaLin.AltTrees.Physic;
using UnityEngine;

/// <summary>
/// The forest scene in code and its commands: a main camera, three prototypes with blank
/// placeholder meshes (oak and pine trees, a rock object), their collider prefabs, the wind, a
/// floating origin and an AltTrees of 2 × 2 patches whose data files hold the trees.
/// </summary>
public static class Forest
{
    /// <summary>
    /// Printed by the program's help command after its own command list.
    /// </summary>
    public const string Help = "forest: forest <folder> [grid] [spacing] | camera <x> <y> <z> [yaw] | draws [all] | tree <patch>:<id> | setting <name> <value>\n" +
        "  wind <speed> [yaw] | origin <distance> | edit on|off | select <p:id>... | unselect | move <p:id> <x> <y> <z> | turn <p:id> <deg>\n" +
        "  scale <p:id> <width> <height> | hue <p:id> <r> <g> <b> <a> | delete <p:id> | duplicate <p:id> (then copy:<n> as an id) | save | add <x> <z> <proto> [rot height width]\n" +
        "  addrandom <x> <z> <proto> <height> <range> | removecircle <x> <z> <r> | removerect <x> <z> <sx> <sz> | export <x> <z> <sx> <sz> | removepatch <i> | shutdown";

    /// <summary>
    /// These stay null until the forest command runs Build, so other commands fail with an
    /// exception that the program's loop prints.
    /// </summary>
    public static AltTrees altTrees;
    public static Camera camera;
    public static AltWind wind;
    public static AltFloatingOrigin origin;
    public static AltTree[] prototypes;

    /// <summary>
    /// Read anew on each use, so it always follows the current AltTrees component.
    /// </summary>
    public static AltTreesManager manager { get { return altTrees.altTreesManager; } }

    /// <summary>
    /// Sets only the eight corner vertices of a box w wide on x and z, centred on the origin,
    /// running from 0 to h on y. Bit 0 of i picks x, bit 1 picks y and bit 2 picks z: i = 5 gives
    /// (0.5w, 0, 0.5w).
    /// </summary>
    static Mesh Box(string name, float w, float h)
    {
        Mesh m = new Mesh { name = name };
        List<Vector3> v = new List<Vector3>();
        for (int i = 0; i < 8; i++) v.Add(new Vector3(((i & 1) - 0.5f) * w, ((i >> 1) & 1) * h, (((i >> 2) & 1) - 0.5f) * w));
        m.vertices = v.ToArray();
        return m;
    }

    /// <summary>
    /// The child keeps its local transform (worldPositionStays false), so it sits at the parent's
    /// origin. With a null mesh it is an empty object with no filter or renderer.
    /// </summary>
    static GameObject Prefab(Transform parent, string name, Mesh mesh, params Material[] materials)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (mesh != null)
        {
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterials = materials;
        }
        return go;
    }

    /// <summary>
    /// Makes one AltTree prototype under prefabs. Its LOD meshes are boxes size/5 wide and size
    /// tall, so oak (size 10) gets 2 × 10 boxes. Objects render with bark only and trees with bark
    /// and leaves. The LOD distances are stored squared: 20 and 40 become 400 and 1600.
    /// </summary>
    static AltTree Prototype(Transform prefabs, int id, string name, float size, int lods, float[] distances, bool isObject)
    {
        Material leaves = new Material(Shader.Find("AltTrees/Leaves")) { name = name + "_leaves" };
        Material bark = new Material(Shader.Find("AltTrees/Bark")) { name = name + "_bark" };
        leaves.SetFloat("_Cutoff", 0.3f);
        AltTree tree = Prefab(prefabs, name, null).AddComponent<AltTree>();
        tree.id = id;
        tree.size = size;
        tree.isObject = isObject;
        tree.leavesMaterials = new[] { leaves };
        tree.barkMaterials = new[] { bark };
        tree.distancesSquares = distances.Select(d => d * d).ToArray();
        tree.lods = Enumerable.Range(0, lods).Select(i => Prefab(prefabs, name + "_lod" + i, Box(name + "_lod" + i, size / 5f, size), isObject ? new[] { bark } : new[] { bark, leaves })).ToArray();
        tree.colliders = Prefab(prefabs, name + "_collider", null);
        tree.colliders.AddComponent<CapsuleCollider>();
        tree.billboardColliders = isObject ? tree.colliders : Prefab(prefabs, name + "_billboardCollider", null);
        if (!isObject) tree.billboardColliders.AddComponent<BoxCollider>();
        return tree;
    }

    /// <summary>
    /// Builds the scene and starts it; a folder with no patch files first gets a grid of trees,
    /// every fifth place a rock.
    /// </summary>
    public static void Build(string folder, int grid, float spacing)
    {
        // The camera is tagged MainCamera and also handed to AltTreesManager.camEditor, which is
        // the camera the manager is given in edit mode.
        camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        AltTreesManager.camEditor = camera;
        camera.transform.position = new Vector3(0, 2, 0);
        GameObject prefabs = new GameObject("Prefabs");
        // Everything parented here is inactive in the hierarchy, so the prototypes and their LOD
        // and collider objects stay templates rather than live scene objects.
        prefabs.SetActive(false);
        AltTree oak = Prototype(prefabs.transform, 1, "oak", 10, 3, new[] { 20f, 40f }, false);
        oak.windMode = WindMode.GlobalWind;
        AltTree pine = Prototype(prefabs.transform, 2, "pine", 12, 2, new[] { 30f }, false);
        pine.windMode = WindMode.Tree_Creator;
        pine.loadedConfig = true;
        // Fills 16 entries of the pine's wind config; entry i is (0.1·i, 0.2, 0.3, 0.4), e.g. i =
        // 3 gives (0.3, 0.2, 0.3, 0.4).
        for (int i = 0; i < 16; i++) pine.windConfig_ST[i] = new Vector4(0.1f * i, 0.2f, 0.3f, 0.4f);
        AltTree rock = Prototype(prefabs.transform, 3, "rock", 2, 2, new[] { 15f }, true);
        rock.densityObjects = 0.5f;
        prototypes = new[] { oak, pine, rock };

        GameObject windObject = new GameObject("Wind");
        wind = windObject.AddComponent<AltWind>();
        // The wind starts still; the wind command sets its speed and yaw.
        wind.speed = 0;

        altTrees = new GameObject("AltTrees").AddComponent<AltTrees>();
        altTrees.dataFolder = folder;
        altTrees.treePrototypes = prototypes;
        // These settings, the folder and the prototypes are set before Plant runs, because Plant
        // reads them to size and fill the patches.
        AltTreesManagerData data = altTrees.altTreesManagerData;
        data.sizePatch = 200;
        data.maxLOD = 2;
        data.initCollidersCountPool = 10;
        data.collidersPerOneMaxPool = 20;
        data.initColliderBillboardsCountPool = 10;
        data.colliderBillboardsPerOneMaxPool = 20;
        // Planting happens only when the folder is missing or holds no patch_*.txt files, so an
        // existing forest is loaded instead of being overwritten.
        if (!System.IO.Directory.Exists(folder) || System.IO.Directory.GetFiles(folder, "patch_*.txt").Length == 0)
            Plant(grid, spacing);

        origin = new GameObject("FloatingOrigin").AddComponent<AltFloatingOrigin>();
        origin.target = camera.transform;
        origin.altTrees = altTrees;
        // Stays off until the origin command gives it a distance.
        origin.enabled = false;
        Console.WriteLine("forest scene built: patches of " + data.sizePatch + " m in " + folder + "; step once to start it");
    }

    /// <summary>
    /// Puts grid × grid trees at the centres of square cells spacing wide and sorts them into
    /// patches of data.sizePatch. With the defaults (20, 20 and 200 m), x runs 10, 30 … 390, and
    /// floor(x / 200) yields steps 0 and 1, i.e. 2 × 2 patches.
    /// </summary>
    static void Plant(int grid, float spacing)
    {
        AltTreesManagerData data = altTrees.altTreesManagerData;
        // One patch per (x, z) step; each new patch learns every prototype once when it is
        // created.
        Dictionary<(int, int), AltTreesPatch> patches = new Dictionary<(int, int), AltTreesPatch>();
        int n = 0;
        for (int i = 0; i < grid; i++)
            for (int j = 0; j < grid; j++, n++)
            {
                // n counts every placement across both loops, so the prototype pattern continues
                // from row to row.
                Vector3 p = new Vector3(spacing / 2 + i * spacing, 0, spacing / 2 + j * spacing);
                (int, int) step = (Mathf.FloorToInt(p.x / data.sizePatch), Mathf.FloorToInt(p.z / data.sizePatch));
                if (!patches.TryGetValue(step, out AltTreesPatch patch))
                {
                    patches[step] = patch = new AltTreesPatch(step.Item1, step.Item2) { altTrees = altTrees };
                    foreach (AltTree t in prototypes) patch.checkTreePrototype(t.id, t);
                }
                // n = 4, 9, 14 … are rocks; the rest alternate by parity, even n oak and odd n
                // pine: 0 oak, 1 pine, 2 oak, 3 pine, 4 rock, 5 pine.
                AltTree proto = n % 5 == 4 ? prototypes[2] : prototypes[n % 2];
                // The position is made relative to the patch by subtracting patch.step times the
                // patch size: with a step of (1, 0, 0), x 210 is stored as 10.
                AltTreesTrees tree = new AltTreesTrees(patch, 0, proto.id, p - patch.step * data.sizePatch, 0, 1, 1, new Color(1, 1, 1, 0), new Color(1, 1, 1, 0));
                // Writes this one tree to the patch's data file, flagged as an object or a tree by
                // the prototype.
                patch.EditDataFile(proto.isObject, new[] { tree }, 1, null, -1);
            }
        Console.WriteLine("planted " + n + " trees and objects in " + patches.Count + " patch files");
    }

    /// <summary>
    /// Parses with the invariant culture, so "1.5" reads the same in any locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// id is "patch:tree". A leading "o" on the tree part selects treesNoGroup (objects) instead of
    /// trees: "0:o3" is manager.patches[0].treesNoGroup[3]. A missing colon or a non-number throws.
    /// </summary>
    static AltTreesTrees Tree(string id, out AltTreesPatch patch)
    {
        string[] p = id.Split(':');
        patch = manager.patches[int.Parse(p[0])];
        string n = p[1];
        if (n.StartsWith("o")) return patch.treesNoGroup[int.Parse(n.Substring(1))];
        return patch.trees[int.Parse(n)];
    }

    static AltTreesTrees Tree(string id) { return Tree(id, out AltTreesPatch _); }

    /// <summary>
    /// Duplicates made by the duplicate command. The list only grows, so "copy:n" keeps naming the
    /// same entry.
    /// </summary>
    static readonly List<GameObject> copies = new List<GameObject>();

    /// <summary>
    /// "copy:n" resolves to a duplicate; any other id resolves to the tree's goMesh, which must
    /// exist, or an ArgumentException is thrown.
    /// </summary>
    public static Transform Object(string id)
    {
        if (id.StartsWith("copy:")) return copies[int.Parse(id.Substring(5))].transform;
        AltTreesTrees t = Tree(id);
        if (t == null || t.goMesh == null) throw new ArgumentException("tree " + id + " has no object (edit mode, near the camera)");
        return t.goMesh.transform;
    }

    /// <summary>
    /// One line per tree: rotation with no decimals, scales with two, then only the parts that
    /// apply. A crossfade id of -1 prints no fade, and mesh and billboard alphas print only for the
    /// matching state.
    /// </summary>
    static string Describe(AltTreesTrees t)
    {
        if (t == null) return "none";
        return "prototype " + t.idPrototype + " at " + t.getPosWorld() + " rot " + t.rotation.ToString("F0") + " w " + t.widthScale.ToString("F2") + " h " + t.heightScale.ToString("F2") +
            ", LOD " + t.currentLOD + (t.isMesh ? " mesh" : "") + (t.isBillboard ? " billboard" : "") + (t.currentCrossFadeId != -1 ? " fade " + t.currentCrossFadeId : "") +
            (t.isMesh ? " alpha " + t.alphaPropBlockMesh.ToString("F2") : "") + (t.isBillboard ? " billboard alpha " + t.alphaPropBlockBillboard.ToString("F2") : "") +
            (t.goMesh != null ? " object " + t.goMesh.name : "") + (t.collider != null ? (t.isBillboardCollider ? " billboard collider" : " collider") : "");
    }

    /// <summary>
    /// Prints the manager's draw counters, then Graphics.draws grouped by mesh, material and
    /// crossfade keyword. Instances are the summed matrix counts: two draws with 3 and 5 matrices
    /// show as "2 draw(s) … 8 instance(s)". With all, every draw is listed with each instance
    /// position.
    /// </summary>
    static void Draws(bool all)
    {
        AltTreesManager m = manager;
        Console.WriteLine("meshes " + m.drawMeshesCount + " (fading " + m.drawMeshesCrossFadeCount + "), billboards " + m.drawBillboardsCount + " (fading " + m.drawBillboardsCrossFadeCount +
            "), group billboards " + m.drawGroupBillboardsCount + ", colliders " + m.drawCollidersCount + ", billboard colliders " + m.drawColliderBillboardsCount);
        var groups = Graphics.draws.GroupBy(d => (d.mesh == null ? "?" : d.mesh.name) + " with " + (d.material == null ? "?" : d.material.name) + (d.material != null && d.material.IsKeywordEnabled("CROSSFADE") ? " (crossfade)" : ""));
        foreach (var g in groups)
            Console.WriteLine("  " + g.Count() + " draw(s) of " + g.Key + ", " + g.Sum(d => d.matrices.Length) + " instance(s)");
        if (all)
            foreach (DrawCall d in Graphics.draws)
                Console.WriteLine("  " + d.mesh.name + " " + d.material.name + " at " + string.Join(" ", d.matrices.Select(x => x.GetPosition().ToString())));
    }

    /// <summary>
    /// w[0] is the command word. The method returns false only for an unknown word, so the program
    /// can report it. A missing argument throws IndexOutOfRangeException, which the program's loop
    /// prints.
    /// </summary>
    public static bool Run(string[] w)
    {
        switch (w[0])
        {
            case "forest":
                if (altTrees != null) throw new ArgumentException("the forest is built already");
                // Grid defaults to 20 and spacing to 20 m.
                Build(w[1], w.Length > 2 ? int.Parse(w[2]) : 20, w.Length > 3 ? F(w[3]) : 20f); return true;
            case "camera":
                camera.transform.position = new Vector3(F(w[1]), F(w[2]), F(w[3]));
                // Only yaw is set; pitch and roll are reset to zero.
                camera.transform.rotation = Quaternion.Euler(0, w.Length > 4 ? F(w[4]) : 0, 0);
                Console.WriteLine("camera at " + camera.transform.position + " facing yaw " + camera.transform.eulerAngles.y.ToString("F0"));
                return true;
            case "draws": Draws(w.Length > 1); return true;
            case "tree": Console.WriteLine(w[1] + ": " + Describe(Tree(w[1]))); return true;
            case "setting":
                // Any public field of AltTreesManagerData can be set from text: "setting maxLOD 3"
                // converts "3" to the field's type. The echo repeats the raw text, not a
                // read-back.
                FieldInfo f = typeof(AltTreesManagerData).GetField(w[1]);
                if (f == null) throw new ArgumentException("no setting " + w[1]);
                f.SetValue(altTrees.altTreesManagerData, System.Convert.ChangeType(w[2], f.FieldType, CultureInfo.InvariantCulture));
                Console.WriteLine(w[1] + " = " + w[2]);
                return true;
            case "wind":
                wind.speed = F(w[1]);
                wind.transform.rotation = Quaternion.Euler(0, w.Length > 2 ? F(w[2]) : 0, 0);
                Console.WriteLine("wind " + wind.speed + " towards " + AltWind.getDirection());
                return true;
            // The distance is set before the origin is enabled, so it is in place by its first
            // update.
            case "origin": origin.distance = F(w[1]); origin.enabled = true; Console.WriteLine("floating origin at " + w[1] + " m"); return true;
            case "edit":
                // Edit mode and play mode are separate runs of the forest, as in the editor.
                if (altTrees != null) throw new ArgumentException("choose the mode before forest");
                // "edit on" clears isPlaying; any other word means play mode. In edit mode the
                // program's step calls UpdateFunk after each frame.
                Application.isPlaying = w[1] != "on";
                Console.WriteLine(Application.isPlaying ? "play mode" : "edit mode: step drives UpdateFunk as the editor does");
                return true;
            case "select":
                // Every id, a copy included, goes through Object, so each tree named must already
                // have an object.
                manager.setSelectionTrees(w.Skip(1).Select(Object).ToArray());
                Console.WriteLine("selected " + (w.Length - 1) + " object(s); viewpoints " + manager.cameras.Length);
                return true;
            case "unselect":
                // The editor ends a selection by saving what was edited; the viewpoints go with it.
                AltTreesPatch[] saved = manager.saveTrees();
                manager.offSelectionTrees();
                Console.WriteLine("selection off; changed patches: " + string.Join(", ", saved.Select(p => p.stepX + "," + p.stepY)));
                return true;
            // Object is resolved again for the message, so the printed position is read back from
            // the transform.
            case "move": Object(w[1]).position = new Vector3(F(w[2]), F(w[3]), F(w[4])); Console.WriteLine(w[1] + " object moved to " + Object(w[1]).position); return true;
            case "turn": Object(w[1]).localRotation = Quaternion.Euler(0, F(w[2]), 0); Console.WriteLine(w[1] + " object turned to " + w[2]); return true;
            // Width applies to both x and z, height to y.
            case "scale": Object(w[1]).localScale = new Vector3(F(w[2]), F(w[3]), F(w[2])); Console.WriteLine(w[1] + " object scaled"); return true;
            case "hue":
                // Needs an AltTreeInstance component on the object.
                Object(w[1]).GetComponent<AltTreeInstance>().hueLeave = new Color(F(w[2]), F(w[3]), F(w[4]), F(w[5]));
                Console.WriteLine(w[1] + " leaves hue set");
                return true;
            // DestroyImmediate removes the object at once rather than at the end of the frame.
            case "delete": UnityEngine.Object.DestroyImmediate(Object(w[1]).gameObject); Console.WriteLine(w[1] + " object deleted"); return true;
            case "duplicate":
                copies.Add(UnityEngine.Object.Instantiate(Object(w[1]).gameObject));
                Console.WriteLine(w[1] + " object duplicated as copy:" + (copies.Count - 1) + "; selecting it makes it a new tree");
                return true;
            case "save":
                AltTreesPatch[] changed = manager.saveTrees();
                Console.WriteLine("saved; changed patches: " + string.Join(", ", changed.Select(p => p.stepX + "," + p.stepY)));
                return true;
            case "add":
            case "addrandom":
                Vector3 at = new Vector3(F(w[1]), 0, F(w[2]));
                // The x,z point is offset by the manager's jump times the patch size, minus
                // jumpPos, before the patch lookup. A missing patch, or one whose altTreesId is
                // -1, is refused.
                AltTreesPatch patch = altTrees.getPatch(at + manager.jump * altTrees.altTreesManagerData.sizePatch - manager.jumpPos, altTrees.altTreesManagerData.sizePatch);
                if (patch == null || patch.altTreesId == -1) throw new ArgumentException("no patch there");
                // An unknown prototype id makes First throw.
                AddTreesPositionsStruct[] pos = { new AddTreesPositionsStruct(at, prototypes.First(p => p.id == int.Parse(w[3]))) };
                if (w[0] == "add")
                    manager.addTrees(pos, patch.altTreesId, w.Length > 4 ? F(w[4]) : 0, w.Length > 5 ? F(w[5]) : 1, w.Length > 6 ? F(w[6]) : 1, new Color(1, 1, 1, 0), new Color(1, 1, 1, 0));
                else
                    manager.addTrees(pos, patch.altTreesId, true, true, F(w[4]), 0, false, true, 1, F(w[5]), new Color(0.2f, 0.8f, 0.1f, 1), new Color(0.5f, 0.3f, 0.1f, 1), true, true, true);
                // The new tree is taken as the last entry of the list its kind goes to. It is
                // printed with an "o" for objects, in the same id form that Tree parses, so it can
                // be passed back to the other commands.
                AltTreesTrees added = (prototypes.First(p => p.id == int.Parse(w[3])).isObject ? patch.treesNoGroup : patch.trees).Last();
                Console.WriteLine("added " + patch.altTreesId + ":" + (added.altTreesPatch.treesNoGroup.Contains(added) ? "o" : "") + added.idTree + " " + Describe(added));
                return true;
            case "removecircle":
            case "removerect":
            case "export":
                // Each non-null patch is handled on its own with the same centre. export only
                // prints, while the removals are then written to that patch's file.
                foreach (AltTreesPatch p in manager.patches.Where(p => p != null).ToArray())
                {
                    List<int> removed = new List<int>(), removedNoGroup = new List<int>();
                    Vector2 c = new Vector2(F(w[1]), F(w[2]));
                    if (w[0] == "export")
                    {
                        AltTreesTrees[] trees = manager.getTreesForExport(c, F(w[3]), F(w[4]), p);
                        if (trees.Length > 0) Console.WriteLine("patch " + p.altTreesId + " exports " + trees.Length + ": " + string.Join("; ", trees.Select(Describe)));
                        continue;
                    }
                    // removecircle reads w[3] as a radius; removerect reads w[3] and w[4] as
                    // sizes. removeTrees fills tree ids and object ids into separate lists.
                    bool any = w[0] == "removecircle" ? manager.removeTrees(c, F(w[3]), p, removed, removedNoGroup) : manager.removeTrees(null, c, F(w[3]), F(w[4]), p, removed, removedNoGroup);
                    if (!any) continue;
                    // Two writes, matching Plant's flag: false carries the tree ids, true the
                    // object ids.
                    p.EditDataFile(false, null, 0, removed, -1);
                    p.EditDataFile(true, null, 0, removedNoGroup, -1);
                    Console.WriteLine("patch " + p.altTreesId + " removed trees [" + string.Join(", ", removed) + "] objects [" + string.Join(", ", removedNoGroup) + "]");
                }
                return true;
            // The number is an index into manager.patches.
            case "removepatch": manager.removeAltTrees(manager.patches[int.Parse(w[1])]); Console.WriteLine("patch " + w[1] + " removed"); return true;
            case "shutdown": manager.destroy(false); Console.WriteLine("forest manager shut down"); return true;
        }
        // Returning false lets the caller try its own error message.
        return false;
    }
}
