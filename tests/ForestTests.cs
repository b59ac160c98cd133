/*
 * Builds the example forest through Open and checks, frame by frame, what AltTreesManager loads
 * from the data files and which form and LOD each tree takes for a camera position. It also checks
 * what Graphics.draws records, how colliders are pooled and reused, and what shutdown frees. Open
 * resets the scene with Fresh.Start and applies the settings before the first of 200 frames. At
 * and DrawsAt find trees and drawn matrices by position, within 0.01 m.
 */
using System;
using System.IO;
using System.Linq;
using SydaLin.AltTrees;
using UnityEngine;
using Xunit;

/// <summary>
/// The forest started as the example starts it: 2 × 2 patches of 200 m, oaks (LODs at 20 and 40 m,
/// billboards from 80 m), pines (30 m, billboards from 60 m) and rocks every fifth place.
/// </summary>
public class ForestTests
{
    /// <summary>
    /// Each call gives a new folder under the temp path, so every forest writes its own patch
    /// files.
    /// </summary>
    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "forest-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// The settings callback runs after Build and before any frame, so changes such as
    /// supportsInstancing or density are already in place at the manager's first update.
    /// </summary>
    public static AltTreesManager Open(Vector3 camera, float yaw = 0, int grid = 20, float spacing = 20, Action<AltTreesManagerData> settings = null, string folder = null)
    {
        Fresh.Start();
        Forest.Build(folder ?? NewFolder(), grid, spacing);
        settings?.Invoke(Forest.altTrees.altTreesManagerData);
        Forest.camera.transform.position = camera;
        Forest.camera.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Fresh.Frames(200);
        return Forest.manager;
    }

    /// <summary>
    /// Finds the first tree, grouped or not, of any loaded patch within 0.01 m on both x and z. It
    /// throws if there is none, as First does.
    /// </summary>
    public static AltTreesTrees At(float x, float z) =>
        Forest.manager.patches.Where(p => p != null).SelectMany(p => p.trees.Concat(p.treesNoGroup)).First(t => t != null && Mathf.Abs(t.getPosWorld().x - x) < 0.01f && Mathf.Abs(t.getPosWorld().z - z) < 0.01f);

    /// <summary>
    /// Counts the matrices drawn within 0.01 m of p. Only submesh 0 is counted, so a mesh with
    /// several submeshes counts once per tree.
    /// </summary>
    static int DrawsAt(Vector3 p) => Graphics.draws.Where(d => d.submesh == 0).Sum(d => d.matrices.Count(m => (m.GetPosition() - p).magnitude < 0.01f));

    /// <summary>
    /// A draw counts as a billboard draw when its mesh is the mesh of any pool.
    /// </summary>
    static bool IsBillboardDraw(DrawCall d) => Forest.manager.treesPoolArray.Any(p => p.mesh == d.mesh);

    [Fact]
    public void ForestStartsFromItsDataFilesAndRegistersThePrototypes()
    {
        string folder = NewFolder();
        Directory.CreateDirectory(folder);
        // The file lists prototypes 1, 3 and 9 and a tree of prototype 7. After loading, only 1
        // and 3 are registered, slot 1 for the prototype 7 tree is empty, and its line is gone
        // from the file.
        File.WriteAllText(Path.Combine(folder, "patch_0_0.txt"), "prototypes 1 3 9\n" +
            "tree 1 50 0 50 0 1 1 1 1 1 0 1 1 1 0\ntree 7 60 0 60 0 1 1 1 1 1 0 1 1 1 0\nobject 3 70 0 70 0 1 1 1 1 1 0 1 1 1 0\n");
        AltTreesManager m = Open(new Vector3(50, 2, 40), folder: folder);
        AltTreesPatch patch = m.patches.Single();
        Assert.Equal(new[] { 1, 3 }, patch.prototypes.Select(p => p.tree.id));
        Assert.Equal(new[] { 1, 3 }, m.treePrototypeIds);
        Assert.Null(patch.trees[1]);
        Assert.DoesNotContain("tree 7", File.ReadAllText(Path.Combine(folder, "patch_0_0.txt")));

        // The oak pool holds three LOD entries. Their materials are copies of the prefab's, with
        // _Type 1 on submesh 0 and 0 on submesh 1, plus cross-fade copies that have CROSSFADE
        // enabled.
        AltTreesPool oak = m.treesPoolArray[0];
        Material prefabLeaves = Forest.prototypes[0].leavesMaterials[0];
        Assert.Equal(3, oak.objsArray.Length);
        Assert.NotSame(prefabLeaves, oak.objsArray[0].materialsMesh[1]);
        Assert.Equal(0, oak.objsArray[0].materialsMesh[1].GetInt("_Type"));
        Assert.Equal(1, oak.objsArray[0].materialsMesh[0].GetInt("_Type"));
        Assert.True(oak.objsArray[0].materialsMeshCrossFade[1].IsKeywordEnabled("CROSSFADE"));
        Assert.True(oak.materialBillboardCrossFade.IsKeywordEnabled("CROSSFADE"));
        Assert.NotNull(oak.materialBillboardGroup);
        // The oak pool's free colliders and the drawn colliders add up to 10.
        Assert.Equal(10, oak.collidersArray.Count + m.drawCollidersCount);
        // Rocks share one pool for both colliders; the rock, a billboard here, holds one of them.
        Assert.Equal(19, m.treesPoolArray[1].collidersArray.Count);

        Assert.Equal(0, At(50, 50).currentLOD);
        Assert.True(At(50, 50).isMesh);
        Assert.True(At(70, 70).isBillboard);
    }

    [Fact]
    public void CameraInTheForestDrawsMeshLodsBillboardsAndGroups()
    {
        // The whole check runs twice, with and without instancing. Without instancing, every draw
        // call carries a single matrix.
        foreach (bool instancing in new[] { true, false })
        {
            AltTreesManager m = Open(new Vector3(200, 2, 100), settings: d => SystemInfo.supportsInstancing = instancing);
            Fresh.Frames(1);
            Assert.Equal(0, At(210, 110).currentLOD);
            Assert.Equal(1, At(210, 130).currentLOD);
            Assert.Equal(1, At(210, 150).currentLOD);
            Assert.Equal(2, At(210, 170).currentLOD);
            Assert.True(At(210, 190).isBillboard && !At(210, 190).isMesh);
            Assert.Equal(-1, At(230, 270).currentLOD);
            Assert.True(m.quadsToRender.Count > 0);
            // Behind the camera: a mesh, but not drawn.
            Assert.True(At(210, 90).isMesh);
            Assert.Equal(0, DrawsAt(At(210, 90).posWorldMesh));
            Assert.Equal(1, DrawsAt(At(210, 110).posWorldMesh));

            // Each counter matches Graphics.draws. Group billboards are counted by quad meshes,
            // billboards by the matrices of pool-mesh draws, and meshes by submesh-0 draws of
            // meshes whose names contain _lod.
            Assert.Equal(m.drawGroupBillboardsCount, m.quadsToRender.Sum(q => q.meshes.Count));
            Assert.Equal(m.drawGroupBillboardsCount, Graphics.draws.Count(d => m.quadsToRender.Any(q => q.meshes.Any(x => x.mesh == d.mesh))));
            Assert.Equal(m.drawBillboardsCount, Graphics.draws.Where(IsBillboardDraw).Sum(d => d.matrices.Length));
            Assert.Equal(m.drawMeshesCount, Graphics.draws.Where(d => d.submesh == 0 && !IsBillboardDraw(d) && d.mesh.name.Contains("_lod")).Sum(d => d.matrices.Length));
            Assert.True(m.drawMeshesCount > 0 && m.drawBillboardsCount > 0);
            if (!instancing)
                Assert.All(Graphics.draws, d => Assert.Single(d.matrices));
        }
    }

    [Fact]
    public void DensityAndHideSettingsThinWhatIsDrawn()
    {
        // With densityObjects at 0.3, a rock whose own densityObjects is 0.6 or more has no draw
        // at its position, whether it is a mesh or a billboard.
        AltTreesManager m = Open(new Vector3(200, 2, 100), settings: d => d.densityObjects = 0.3f);
        Fresh.Frames(1);
        AltTreesTrees[] rocks = m.patches.SelectMany(p => p.treesNoGroup).Where(t => t.isMesh || t.isBillboard).ToArray();
        Assert.Contains(rocks, r => r.densityObjects >= 0.6f);
        foreach (AltTreesTrees r in rocks)
            if (r.densityObjects >= 0.6f)
                Assert.Equal(0, DrawsAt(r.isMesh ? r.posWorldMesh : r.posWorldBillboard));

        foreach (string hide in new[] { "hideMeshes", "hideBillboards", "hideGroupBillboards" })
        {
            // Each hide flag is set by name through reflection, with a frame after each. With all
            // three set, nothing is drawn and all three counters are 0.
            typeof(AltTreesManagerData).GetField(hide).SetValue(Forest.altTrees.altTreesManagerData, true);
            Fresh.Frames(1);
        }
        Assert.Equal(0, m.drawMeshesCount + m.drawBillboardsCount + m.drawGroupBillboardsCount);
        Assert.Empty(Graphics.draws);
    }

    [Fact]
    public void MovingTheCameraChangesFormsThroughCrossFades()
    {
        // Seen from (200, 2, 40), the pine at (210, 110) is a billboard. At z 100 it cross-fades
        // to a mesh, seen as fade id 1 with both forms on and mesh alpha under 1. At z 75 a fade
        // with id 3 and currentCrossFadeLOD 0 is seen, and once all fades end the pine is a mesh
        // at LOD 1.
        AltTreesManager m = Open(new Vector3(200, 2, 40));
        AltTreesTrees pine = At(210, 110);
        Assert.True(pine.isBillboard && !pine.isMesh);
        bool seenBoth = false, seenLod = false;
        Forest.camera.transform.position = new Vector3(210, 2, 100);
        for (int i = 0; i < 120; i++)
        {
            Fresh.Frames(1);
            seenBoth |= pine.currentCrossFadeId == 1 && pine.isMesh && pine.isBillboard && pine.alphaPropBlockMesh < 1;
        }
        Forest.camera.transform.position = new Vector3(210, 2, 75);
        for (int i = 0; i < 120; i++)
        {
            Fresh.Frames(1);
            seenLod |= pine.currentCrossFadeId == 3 && pine.currentCrossFadeLOD == 0;
        }
        Assert.True(seenLod && seenBoth);
        Assert.Equal(1, pine.currentLOD);
        Assert.Equal(-1, pine.currentCrossFadeId);
        Assert.True(pine.isMesh && !pine.isBillboard);
        Assert.Equal(1f, pine.alphaPropBlockMesh);
        Assert.Empty(m.treesCrossFade);
        // At the end, no tree is drawn more than once in either form.
        foreach (AltTreesTrees t in m.patches.SelectMany(p => p.trees.Concat(p.treesNoGroup)))
        {
            if (t.isMesh)
                Assert.True(DrawsAt(t.posWorldMesh) <= 1);
            if (t.isBillboard)
                Assert.True(DrawsAt(t.posWorldBillboard) <= 1);
        }

        // With fade times of 0 the form changes at once.
        Forest.altTrees.altTreesManagerData.crossFadeTimeBillboard = 0;
        Forest.camera.transform.position = new Vector3(200, 2, 40);
        Fresh.Frames(8);
        Assert.True(pine.isBillboard && !pine.isMesh);
        Assert.Equal(-1, pine.currentCrossFadeId);
    }

    [Fact]
    public void CollidersFollowTheCameraFromReusedPoolsAndDestroyAdvisesSizes()
    {
        // A 40 × 40 grid of places 5 m apart puts many trees near the camera at (100, 2, 100), so
        // many colliders are taken from the pools.
        AltTreesManager m = Open(new Vector3(100, 2, 100), grid: 40, spacing: 5);
        int meshTrees = m.patches.SelectMany(p => p.trees.Concat(p.treesNoGroup)).Count(t => t.isMesh);
        Assert.Equal(meshTrees, m.drawCollidersCount);
        Assert.True(At(102.5f, 102.5f).collider.activeSelf);
        Assert.Equal(At(102.5f, 102.5f).getPosWorld(), At(102.5f, 102.5f).collider.transform.position);
        GameObject[] used = m.patches.SelectMany(p => p.trees.Concat(p.treesNoGroup)).Where(t => t.collider != null).Select(t => t.collider).ToArray();

        // Moving the camera 5 km away hands back every collider: all pooled ones exist and are
        // inactive, and at least 20 of those used before are among them.
        Forest.camera.transform.position = new Vector3(5000, 2, 5000);
        Fresh.Frames(200);
        Assert.Equal(0, m.drawCollidersCount + m.drawColliderBillboardsCount);
        GameObject[] pooled = m.treesPoolArray.SelectMany(p => p.collidersArray).ToArray();
        Assert.True(pooled.All(g => g != null && !g.activeSelf));
        Assert.True(used.Count(g => pooled.Contains(g)) >= 20);

        // destroy writes its advice to the console, which is redirected here to capture it. The
        // advised count is the largest collidersMaxCount clamped to 40–3000, plus a tenth of that,
        // floored. A maximum of 25 gives 40 + 4 = 44, and one of 200 gives 220.
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        m.destroy(false);
        Console.SetOut(console);
        int most = Mathf.Clamp(m.treesPoolArray.Max(p => p.collidersMaxCount), 40, 3000);
        most += Mathf.FloorToInt(most / 10f);
        Assert.Contains("Recommended change \"Initial Collider Count\" from 10 to " + most, log.ToString());
    }

    [Fact]
    public void DebugPatchesAndDebugBillboards()
    {
        // The 4 patches have 21 debug cubes each. The cubes stay hidden until drawDebugPatches is
        // set and a frame runs.
        AltTreesManager m = Open(new Vector3(200, 2, 10), settings: d => d.drawDebugBillboards = true);
        GameObject[] cubes = m.patches.SelectMany(p => p.rendersDebug).ToArray();
        Assert.Equal(4 * 21, cubes.Length);
        Assert.All(cubes, c => Assert.False(c.activeSelf));
        Forest.altTrees.altTreesManagerData.drawDebugPatches = true;
        Fresh.Frames(1);
        Assert.All(cubes, c => Assert.True(c.activeSelf));

        // drawDebugBillboards enables DEBUG_ON on the billboard material and puts the tree's
        // colorDebug, not its color, into the hue block.
        Assert.True(m.treesPoolArray[0].materialBillboard.IsKeywordEnabled("DEBUG_ON"));
        AltTreesTrees far = At(210, 90);
        Assert.Equal((Vector4)far.colorDebug, far.huePropBlock);
        Assert.NotEqual((Vector4)far.color, far.huePropBlock);
    }

    [Fact]
    public void ShutdownFreesMeshesMaterialsAndCollidersOnce()
    {
        // Removing the first patch nulls its slot and drops its quads from the render list. Its
        // trees lose both forms and their colliders.
        AltTreesManager m = Open(new Vector3(200, 2, 100));
        AltTreesPatch first = m.patches[0];
        AltTreesTrees[] firstTrees = first.trees.Concat(first.treesNoGroup).ToArray();
        Assert.Contains(firstTrees, t => t.isMesh || t.isBillboard);
        Mesh[] groupMeshes = m.quadsToRender.SelectMany(q => q.meshes).Select(x => x.mesh).ToArray();
        m.removeAltTrees(first);
        Assert.Null(m.patches[0]);
        Assert.DoesNotContain(m.quadsToRender, q => q.patchID == 0);
        Assert.All(firstTrees, t => Assert.False(t.isMesh || t.isBillboard || t.collider != null));

        AltTreesPool pool = m.treesPoolArray[0];
        GameObject[] colliders = pool.collidersArray.ToArray();
        // After destroy and one frame, the pool's materials, the group meshes and the colliders
        // are destroyed, and objsToInit is empty. The second destroy and removeAltTrees then run
        // on the shut-down manager, and the test fails if either throws.
        m.destroy(false);
        Fresh.Frames(1);
        Assert.True(pool.materialBillboard == null && pool.objsArray[0].materialsMesh[0] == null);
        Assert.All(groupMeshes, x => Assert.True(x == null));
        Assert.All(colliders, c => Assert.True(c == null));
        Assert.Empty(AltTreesQuad.objsToInit);
        m.destroy(false);
        m.removeAltTrees(first);
    }
}
