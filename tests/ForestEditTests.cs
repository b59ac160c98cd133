/*
 * Drives the example's forest through the editing calls of AltTreesManager and checks the results
 * in the manager's lists, the trees' fields and the text of the patch data files. Every test
 * starts the forest through Fresh.Start and Forest.Build and then reads the shared static Forest
 * state. In edit mode each frame runs the player loop and then UpdateFunk, and File reads back
 * what a save or an add wrote. The file lines checked give a prototype id and the position
 * relative to the patch's corner, so a tree at x 210 appears as 10 and one at x 440 in the patch
 * at stepX 2 appears as 40.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using SydaLin.AltTrees;
using UnityEngine;
using Xunit;

/// <summary>
/// Editing the example's forest: cameras, edit mode (the test drives UpdateFunk as the editor
/// does), selection, saving, adding, removing and exporting trees.
/// </summary>
public class ForestEditTests
{
    /// <summary>
    /// Starts the forest in edit mode on a 20 × 20 grid of places 20 m apart. Fresh.Start sets
    /// Application.isPlaying to true, so the flag is cleared only after it. The 40 edit frames run
    /// before the tests look up the goMesh objects of trees near the camera.
    /// </summary>
    static AltTreesManager OpenEdit(Vector3 camera, string folder = null)
    {
        Fresh.Start();
        Application.isPlaying = false;
        Forest.Build(folder ?? ForestTests.NewFolder(), 20, 20);
        Forest.camera.transform.position = camera;
        Frames(40);
        return Forest.manager;
    }

    /// <summary>
    /// Each edit frame runs one player-loop frame and then one UpdateFunk call on the current
    /// Forest.manager.
    /// </summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            PlayerLoop.RunFrame();
            Forest.manager.UpdateFunk();
        }
    }

    /// <summary>
    /// Returns the whole data file of the tree's patch, as the last save or add left it.
    /// </summary>
    static string File(AltTreesTrees t) => System.IO.File.ReadAllText(t.altTreesPatch.dataFile);

    [Fact]
    public void CamerasAreAddedOnceRemovedInOrderAndCleared()
    {
        // The main camera is in the list from the start. Adding a twice leaves one entry for it,
        // and treesCameras is sized to the three listed cameras.
        AltTreesManager m = ForestTests.Open(new Vector3(200, 2, 40));
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        m.addCamera(a);
        m.addCamera(b);
        m.addCamera(a);
        Assert.Equal(new[] { "Main Camera", "a", "b" }, m.cameras.Select(c => c.name));
        Assert.Equal(3, m.treesCameras.Length);
        m.removeCamera(a);
        Assert.Equal(new[] { "Main Camera", "b" }, m.cameras.Select(c => c.name));
        m.clearCameras();
        Assert.Equal(new[] { "Main Camera" }, m.cameras.Select(c => c.name));

        // clearCameras rebuilds the list from the camera mode. In activeCamera mode it holds only
        // the active camera. After switching back to mainCamera with the main camera disabled, it
        // still holds only other.
        Camera other = new GameObject("other").AddComponent<Camera>();
        Forest.altTrees.cameraMode = AltTrees.cameraModeEnum.activeCamera;
        Forest.altTrees.activeCamera = other;
        m.clearCameras();
        Assert.Equal(new[] { "other" }, m.cameras.Select(c => c.name));
        Forest.altTrees.cameraMode = AltTrees.cameraModeEnum.mainCamera;
        Forest.camera.enabled = false;
        m.clearCameras();
        Assert.Equal(new[] { "other" }, m.cameras.Select(c => c.name));
    }

    [Fact]
    public void EditModeTreesBecomeObjectsWhoseFadesDriveTheirRenderers()
    {
        AltTreesManager m = OpenEdit(new Vector3(210, 2, 80));
        AltTreesTrees rock = ForestTests.At(210, 90);
        AltTreeInstance instance = rock.goMesh.GetComponent<AltTreeInstance>();
        Assert.Equal(rock.idTree, instance.idTree);
        Assert.True(instance.isObject);
        Assert.Equal(rock.getPosWorld(), rock.goMesh.transform.position);
        Assert.Same(rock, m.treesList[rock.goMesh]);
        // The rock prototype has id 3, and the LOD 0 materials of its pool are the ones the
        // object's renderer shares.
        AltTreesPool pool = m.treesPoolArray.First(p => p.tree.id == 3);
        Assert.Equal(pool.objsArray[0].materialsMesh, rock.goMesh.GetComponent<MeshRenderer>().sharedMaterials);

        // A tree coming into range fades in: its object has the cross-fade materials until its
        // fade time (0.5 s) has passed, while the other fades of the list run on their own times.
        AltTreesTrees far = ForestTests.At(210, 150);
        // The tree at z 150 is 70 m from the camera and has no object yet. Moving the camera to z
        // 140 brings it within 10 m, and the loop waits at most 8 frames for its object.
        Assert.True(far.goMesh == null);
        Forest.camera.transform.position = new Vector3(210, 2, 140);
        for (int i = 0; i < 8 && far.goMesh == null; i++)
            Frames(1);
        MeshRenderer r = far.goMesh.GetComponent<MeshRenderer>();
        Assert.True(far.goMesh.GetComponent<AltTreeInstance>().isCrossFade);
        Assert.True(r.sharedMaterials[0].IsKeywordEnabled("CROSSFADE"));
        Frames(4);
        // After 4 frames the fade is partway: more than one fade is in the list and the alpha
        // block value lies between 0.05 and 0.95. After 30 more frames it has ended, with alpha 1
        // and the plain materials back.
        Assert.True(m.treesCrossFade.Count > 1);
        Assert.True(far.goMesh.GetComponent<AltTreeInstance>().isCrossFade);
        Assert.InRange(r.GetBlockFloat(AltTreesManager.Alpha_PropertyID), 0.05f, 0.95f);
        Frames(30);
        Assert.False(far.goMesh.GetComponent<AltTreeInstance>().isCrossFade);
        Assert.False(r.sharedMaterials[0].IsKeywordEnabled("CROSSFADE"));
        Assert.Equal(1f, r.GetBlockFloat(AltTreesManager.Alpha_PropertyID));

        // Keeping the reference lets the test check that the rock's object is destroyed and its
        // key is gone from treesList once the camera is 510 m away.
        GameObject gone = rock.goMesh;
        Forest.camera.transform.position = new Vector3(210, 2, 600);
        Frames(12);
        Assert.True(gone == null);
        Assert.False(m.treesList.ContainsKey(gone));
    }

    [Fact]
    public void SelectionMakesViewpointsLocksQuadsKeepsShapeAndCopies()
    {
        AltTreesManager m = OpenEdit(new Vector3(210, 2, 80));
        AltTreesTrees oak = ForestTests.At(210, 50);
        Transform t = oak.goMesh.transform;
        // Selecting a tree's transform adds it to the cameras and locks the quad of its patch. The
        // private quads array is read by reflection and indexed by the patch's altTreesId.
        m.setSelectionTrees(new[] { t });
        object[] quads = (object[])typeof(AltTreesManager).GetField("quads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m);
        Assert.Contains(t, m.cameras);
        Assert.True(((AltTreesQuad)quads[oak.altTreesId]).isLocked);
        // After one frame the tilt is dropped and only the 45° yaw is kept. The scale's z is set
        // to its x, so (2, 3, 1) becomes (2, 3, 2).
        t.localRotation = Quaternion.Euler(30, 45, 10);
        t.localScale = new Vector3(2, 3, 1);
        Frames(1);
        Assert.True(new Vector3(0, 45, 0) == t.localEulerAngles);
        Assert.True(new Vector3(2, 3, 2) == t.localScale);
        // Ending the selection saves the edit; the tree's object then changes LOD, and the tree stays.
        Forest.Run(new[] { "unselect" });
        // Unselecting unlocks the quad. The later saveTrees returns no patches because the edit is
        // already written, with prototype 1 at local 10, 0, 50, height 3 and width 2.
        Assert.False(((AltTreesQuad)quads[oak.altTreesId]).isLocked);
        Frames(4);
        Assert.Empty(m.saveTrees());
        Assert.Same(oak, oak.altTreesPatch.trees[oak.idTree]);
        Assert.Contains("tree 1 10 0 50 " + oak.rotation.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + " 3 2 ", File(oak));

        // Once selected, a copy of a tree's object becomes a new tree appended to the patch, with
        // the old array length as its index. It stands at x 215, written as local 15, and keeps
        // the copied 45° rotation.
        GameObject copy = Object.Instantiate(oak.goMesh);
        copy.transform.position = new Vector3(215, 0, 55);
        int before = oak.altTreesPatch.trees.Length;
        m.setSelectionTrees(new[] { copy.transform });
        AltTreesTrees made = oak.altTreesPatch.trees[copy.GetComponent<AltTreeInstance>().idTree];
        Assert.Equal(before, made.idTree);
        Assert.Same(copy, made.goMesh);
        Assert.Equal(new Vector3(215, 0, 55), made.getPosWorld());
        Assert.Contains("tree 1 15 0 55 " + made.rotation.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + " 3 2", File(made));
        Assert.Equal(45f, made.rotation, 3);
    }

    [Fact]
    public void SaveWritesMovesTurnsScalesHuesAndDeletionsToThePatches()
    {
        AltTreesManager m = OpenEdit(new Vector3(210, 2, 80));
        AltTreesTrees a = ForestTests.At(210, 50), b = ForestTests.At(210, 70), c = ForestTests.At(230, 70), d = ForestTests.At(190, 90), e = ForestTests.At(230, 90), f = ForestTests.At(190, 70);
        AltTreesPatch home = a.altTreesPatch;
        // a is moved, turned, scaled and tinted. b goes west to x 150, into patch 0, while c and f
        // go east to x 430 and 440, where no patch exists. e moves only 0.005 m and keeps its
        // position. d stays unselected until it is deleted below.
        m.setSelectionTrees(new[] { a.goMesh.transform, b.goMesh.transform, c.goMesh.transform, f.goMesh.transform, e.goMesh.transform });
        a.goMesh.transform.position = new Vector3(212, 0, 52);
        a.goMesh.transform.localRotation = Quaternion.Euler(0, 90, 0);
        a.goMesh.transform.localScale = new Vector3(2, 3, 2);
        a.goMesh.GetComponent<AltTreeInstance>().hueLeave = new Color(1, 0, 0, 1);
        b.goMesh.transform.position = new Vector3(150, 0, 70);
        c.goMesh.transform.position = new Vector3(430, 0, 70);
        f.goMesh.transform.position = new Vector3(440, 0, 80);
        e.goMesh.transform.position = new Vector3(230.005f, 0, 90);
        // saveTrees returns the patches it wrote: home, which holds a's edit and lost b, and west,
        // which gained b. Ordering them by stepX puts west first.
        AltTreesPatch[] changed = m.saveTrees();
        Assert.Equal(new Vector3(212, 0, 52), a.getPosWorld());
        Assert.Equal(90f, a.rotation, 3);
        Assert.Equal(new Color(1, 0, 0, 1), a.color);
        Assert.Contains("tree 1 12 0 52 ", File(a));
        Assert.Null(home.trees[b.idTree]);
        AltTreesPatch west = m.patches.First(p => p != null && p.stepX == 0 && p.stepY == 0);
        Assert.Contains(west.trees, t => t != null && t.getPosWorld() == new Vector3(150, 0, 70) && t.idPrototype == b.idPrototype);
        Assert.Equal(new[] { west, home }, changed.OrderBy(p => p.stepX));
        Assert.Equal(new Vector3(230, 0, 90), e.getPosWorld());

        // The trees moved where no patch was: a new patch holds them, writes them and draws them.
        Frames(30);
        // The new patch sits at stepX 2, and it is written to disk holding c and f in that order.
        AltTreesPatch east = m.patches.First(p => p != null && p.stepX == 2);
        Assert.Equal(new[] { new Vector3(430, 0, 70), new Vector3(440, 0, 80) }, east.trees.Select(t => t.getPosWorld()));
        Assert.Contains("tree 2 40 0 80 ", System.IO.File.ReadAllText(east.dataFile));
        Assert.True(System.IO.File.Exists(east.dataFile));
        // 200 m away it is drawn in its quad's group billboard.
        Assert.Contains(m.quadsToRender, q => q.patchID == east.altTreesId && q.meshes.Count > 0);

        // A shift under 0.01 alone changes nothing.
        m.setSelectionTrees(new[] { e.goMesh.transform });
        e.goMesh.transform.position = new Vector3(230.005f, 0, 90);
        Assert.Empty(m.saveTrees());
        Assert.Equal(new Vector3(230, 0, 90), e.getPosWorld());

        m.setSelectionTrees(new[] { d.goMesh.transform });
        // Destroying the selected object deletes the rock. Its slot in treesNoGroup becomes null,
        // and only its own patch is written, now without its object line.
        Object.DestroyImmediate(d.goMesh);
        changed = m.saveTrees();
        Assert.Null(d.altTreesPatch.treesNoGroup[d.idTree]);
        Assert.Single(changed);
        Assert.DoesNotContain("object 3 190 0 90 ", File(d));

        // A rock moved into a patch that has no objects and no rock prototype yet.
        string folder = ForestTests.NewFolder();
        Directory.CreateDirectory(folder);
        // Patch 0 declares only prototype 1. Patch 1 holds one rock at local x 10, which the
        // forest places at world (210, 90).
        System.IO.File.WriteAllText(Path.Combine(folder, "patch_0_0.txt"), "prototypes 1\ntree 1 50 0 50 0 1 1 1 1 1 0 1 1 1 0\n");
        System.IO.File.WriteAllText(Path.Combine(folder, "patch_1_0.txt"), "prototypes 3\nobject 3 10 0 90 0 1 1 1 1 1 0 1 1 1 0\n");
        m = OpenEdit(new Vector3(210, 2, 80), folder);
        AltTreesTrees rock = ForestTests.At(210, 90);
        m.setSelectionTrees(new[] { rock.goMesh.transform });
        // Moving the rock to x 150 makes saveTrees register prototype 3 in the west patch and
        // store the rock among that patch's objects.
        rock.goMesh.transform.position = new Vector3(150, 0, 75);
        m.saveTrees();
        west = m.patches.First(p => p.stepX == 0);
        Assert.Contains(3, west.prototypes.Select(p => p.tree.id));
        Assert.Contains(west.treesNoGroup, t => t != null && t.getPosWorld() == new Vector3(150, 0, 75) && t.idPrototype == 3);
        Assert.Contains("object 3 150 0 75 ", File(west.treesNoGroup.First(t => t != null)));
    }

    [Fact]
    public void AddRemoveAndExportTrees()
    {
        // Unlike OpenEdit, this forest stays in play mode, so the added tree becomes a mesh
        // through ordinary frames.
        AltTreesManager m = ForestTests.Open(new Vector3(240, 2, 40));
        AltTreesPatch home = ForestTests.At(210, 50).altTreesPatch;
        AltTree oak = Forest.prototypes[0];
        // The tree is added with rotation 45, height 2, width 1.5 and the two colors. Its line
        // lists local 45, 0, 55, then those values and the channels of both colors.
        m.addTrees(new[] { new AddTreesPositionsStruct(new Vector3(245, 0, 55), oak) }, home.altTreesId, 45, 2, 1.5f, new Color(1, 0, 0, 1), new Color(0, 1, 0, 1));
        AltTreesTrees added = home.trees.Last();
        Assert.Equal(new Vector3(245, 0, 55), added.getPosWorld());
        Assert.Equal((45f, 2f, 1.5f), (added.rotation, added.heightScale, added.widthScale));
        Assert.Contains("tree 1 45 0 55 45 2 1.5 1 0 0 1 0 1 0 1", File(added));
        Fresh.Frames(8);
        Assert.True(added.isMesh);

        // With this overload's arguments, both new trees get heights from 1.5 to 2.5 with width
        // equal to height, and leaf alpha up to 0.8. Their rotations differ and their bark alpha
        // stays 1.
        m.addTrees(new[] { new AddTreesPositionsStruct(new Vector3(250, 0, 60), oak), new AddTreesPositionsStruct(new Vector3(252, 0, 60), oak) }, home.altTreesId,
            true, true, 2, 0, false, true, 1, 0.5f, new Color(1, 0, 0, 0.8f), new Color(0, 1, 0, 1), true, false, true);
        AltTreesTrees[] random = home.trees.Skip(home.trees.Length - 2).ToArray();
        Assert.All(random, t => Assert.InRange(t.heightScale, 1.5f, 2.5f));
        Assert.All(random, t => Assert.Equal(t.heightScale, t.widthScale));
        Assert.All(random, t => Assert.InRange(t.color.a, 0f, 0.8f));
        Assert.NotEqual(random[0].rotation, random[1].rotation);
        Assert.Equal(1f, random[0].colorBark.a);

        // The area from (244, 54) with size 10 × 10 holds the three added trees, at (245, 55),
        // (250, 60) and (252, 60).
        Assert.Equal(3, m.getTreesForExport(new Vector2(244, 54), 10, 10, home).Length);
        System.Collections.Generic.List<int> removed = new System.Collections.Generic.List<int>(), removedObjects = new System.Collections.Generic.List<int>();
        // The circle of radius 3 around (250, 60) takes both random trees, which lose their mesh
        // and billboard. A second call finds nothing and returns false.
        Assert.True(m.removeTrees(new Vector2(250, 60), 3, home, removed, removedObjects));
        Assert.Equal(new[] { random[0].idTree, random[1].idTree }, removed.OrderBy(i => i));
        Assert.False(random[0].isMesh || random[0].isBillboard);
        Assert.False(m.removeTrees(new Vector2(250, 60), 3, home, removed, removedObjects));
        // The area overload takes the rock at (210, 90) and reports it in removedObjects, which
        // leaves nothing there to export.
        Assert.True(m.removeTrees(null, new Vector2(205, 85), 10, 10, home, removed, removedObjects));
        Assert.Equal(new[] { ForestTests.At(210, 90).idTree }, removedObjects);
        Assert.Empty(m.getTreesForExport(new Vector2(205, 85), 10, 10, home));
    }
}
