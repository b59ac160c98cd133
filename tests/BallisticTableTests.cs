using UnityEngine;
using Xunit;

/// <summary>
/// The job "ballistic tables": TableCreator.TableData built from Main's stored rifle and weather, as
/// BalisticController.refreshTable builds it.
/// </summary>
public class BallisticTableTests
{
    static TableCreator.TableData Build(float zeroRange, bool meter = false, float scopeHeight = 1.09f, float altitude = 0) =>
        new TableCreator.TableData(Main.VelocityValue, Main.WeightValue, Main.BCValue, 0, 100, altitude,
            Main.TemperatureValue, scopeHeight, zeroRange, meter);

    static float[] Rows(float[] table) {
        float[] rows = new float[16];
        for (int i = 0; i < 16; i++) rows[i] = table[(i + 1) * 10];
        return rows;
    }

    [Fact]
    public void StoredRifleGivesTheTablesShownOnScreen()
    {
        Fresh.Start();
        // The stored rifle: 2700 fps, 168 grains, BC 0.475, 65 °F, altitude 0.
        TableCreator.TableData t = Build(200);
        // 2700 fps is 50 under the 2750 breakpoint: the muzzle terms take the square of that.
        float[] drop = { 2, 10, 25, 47, 69, 118, 159, 218, 311, 397, 535, 683, 867, 1070, 1333, 1576 };
        Assert.Equal(drop, Rows(t.Drop));
        Assert.Equal(new float[] { 0, 1, 3, 5, 8, 12, 17, 22, 30, 38, 48, 59, 70, 83, 96, 111 }, Rows(t.Wind));
        Assert.True(t.Velocity[0] < 2700 && t.Velocity[0] > t.Velocity[10]);
        // Zeroed at 200: the slope is (10 + 1.09) / 2 per hundred, so row k is
        // -round(-drop + k * 5.545 - 1.09): 100 gives -2, 200 gives 0, 300 gives 9.
        Assert.Equal(-2f, t.BulletPathArray[10]);
        Assert.Equal(0f, t.BulletPathArray[20]);
        Assert.Equal(9f, t.BulletPathArray[30]);
        // Within a block each step adds a tenth of the rise before it (10 to 25 for the third
        // block): 310 is round(25 + 0.1 * 15) = round(26.5), and halves go to even.
        Assert.Equal(26f, t.Drop[31]);

        TableCreator.TableData m = Build(200, true);
        for (int i = 0; i < 16; i++) Assert.Equal(Mathf.Round(drop[i] * 0.9144f), Rows(m.Drop)[i]);
        Assert.Equal(t.BulletPathArray, m.BulletPathArray);
        // At 5000 feet the density factor is 1 - 0.0000359596 × 5000 + 0.00000000047741 × 5000².
        Assert.Equal(2276f, Build(0, altitude: 5000).Drop[160]);
    }

    [Fact]
    public void ZeroRangeRulesOfThePathTable()
    {
        Fresh.Start();
        // Zero range 0: the path table is the drop table itself, so the metre conversion reaches both.
        TableCreator.TableData none = Build(0, true);
        Assert.Same(none.Drop, none.BulletPathArray);
        // At 100 and below the sign stays as computed; above 100 it is flipped.
        Assert.Equal(-17f, Build(100).BulletPathArray[30]);
        Assert.Equal(9f, Build(200).BulletPathArray[30]);
        // The scope height given is the one used: 4 makes 300 -round(-25 - 4 + 3 * (10 + 4) / 2) = 8.
        Assert.Equal(8f, Build(200, scopeHeight: 4).BulletPathArray[30]);
    }
}
