/*
 * Sets the example's wind and its floating origin on the forest, then checks the shader values,
 * the keywords and the relative positions that result. Materials gathers every LOD and cross-fade
 * material of one pool. Relative lists every draw and collider position relative to the camera,
 * sorted, so two lists can be compared across a world shift.
 */
using System.Linq;
using SydaLin.AltTrees;
using UnityEngine;
using Xunit;

/// <summary>
/// Wind on the prototypes' materials, and the floating origin, on the example's forest.
/// </summary>
public class ForestWindOriginTests
{
    static Material[] Materials(AltTreesManager m, int pool) =>
        m.treesPoolArray[pool].objsArray.SelectMany(o => o.materialsMesh.Concat(o.materialsMeshCrossFade)).ToArray();

    [Fact]
    public void WindAboveAHundredthMovesTheWindyPrototypesOnly()
    {
        AltTreesManager m = ForestTests.Open(new Vector3(200, 2, 40));
        Forest.wind.speed = 2;
        // Turned 90° about y, the wind points along +x, so the direction's x is 1 and its z is 0.
        // Pool 0, the oak, uses the coefficients set here. Pool 1 takes the _ST_ vectors with the
        // speed of 2 in w, and pool 2 gets no wind keyword.
        Forest.wind.transform.rotation = Quaternion.Euler(0, 90, 0);
        AltTree oak = Forest.prototypes[0];
        oak.windBendCoefficient_TC = 0.5f;
        oak.windTurbulenceCoefficient_TC = 3;
        oak.windIntensity_TC = 2;
        Fresh.Frames(1);
        Assert.All(Materials(m, 0), x => Assert.True(x.IsKeywordEnabled("ENABLE_ALTWIND")));
        Vector4 w = Materials(m, 0)[0].GetVector("_WindAltTree");
        Assert.Equal(2f, w.x, 3);   // direction x speed x bend x intensity = 1 x 2 x 0.5 x 2
        Assert.Equal(0f, w.z, 3);
        Assert.Equal(12f, w.w, 3);  // speed x intensity x turbulence
        Assert.All(Materials(m, 1), x => Assert.True(x.IsKeywordEnabled("ENABLE_ALTWIND")));
        Vector4 st = Materials(m, 1)[0].GetVector("_ST_WindVector");
        Assert.Equal(1f, st.x, 3);
        Assert.Equal(2f, st.w, 3);
        Assert.Equal(Forest.prototypes[1].windConfig_ST[1].x * 2f, Materials(m, 1)[0].GetVector("_ST_WindGlobal").x, 3);
        Assert.All(Materials(m, 2), x => Assert.False(x.IsKeywordEnabled("ENABLE_ALTWIND")));

        // A speed of 0.005 turns the keyword off on every pool.
        Forest.wind.speed = 0.005f;
        Fresh.Frames(1);
        Assert.All(m.treesPoolArray.SelectMany((p, i) => Materials(m, i)), x => Assert.False(x.IsKeywordEnabled("ENABLE_ALTWIND")));
    }

    static string[] Relative(AltTreesManager m)
    {
        Vector3 cam = Forest.camera.transform.position;
        return Graphics.draws.SelectMany(d => d.matrices.Select(x => (d.mesh.name + (x.GetPosition() - cam)).ToString()))
            .Concat(m.patches.SelectMany(p => p.trees.Concat(p.treesNoGroup)).Where(t => t.collider != null).Select(t => "collider" + (t.collider.transform.position - cam)))
            .OrderBy(s => s).ToArray();
    }

    [Fact]
    public void FloatingOriginShiftsTheWorldAndKeepsTheForestAroundTheCamera()
    {
        // With the camera at (260, 2, 40) and a distance of 150, three frames shift the world so
        // the camera stands at (0, 2, 0). Every draw and collider keeps its place relative to the
        // camera.
        AltTreesManager m = ForestTests.Open(new Vector3(260, 2, 40));
        Fresh.Frames(1);
        string[] before = Relative(m);
        Forest.origin.distance = 150;
        Forest.origin.enabled = true;
        Fresh.Frames(3);
        Assert.Equal(new Vector3(0, 2, 0), Forest.camera.transform.position);
        Assert.Equal(new Vector3(1, 0, 0), m.jump);
        Assert.Equal(new Vector3(-60, 0, -40), m.jumpPos);
        Assert.Equal(new Vector3(-50, 0, -30), ForestTests.At(-50, -30).getPosWorld());
        Assert.Equal(before, Relative(m));

        // A tree added after the shift stands where it was asked for, kept inside its patch.
        Forest.Run(new[] { "add", "-100", "30", "1" });
        // The shift was (−260, 0, −40), so the tree asked for at (−100, 30) stands at world (160,
        // 70) before the shift. Patch 0 writes it as 160, 70.
        AltTreesTrees added = ForestTests.At(-100, 30);
        Assert.Contains("tree 1 160 0 70 ", System.IO.File.ReadAllText(added.altTreesPatch.dataFile));
    }
}
