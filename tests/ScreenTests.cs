/*
 * Drives the ballistics controller and the settings screen through their public handlers and frame
 * steps, then checks the shown texts, the values stored in Main and the transform angles. Each
 * test resets shared state with Fresh.Start, builds the screens and advances time with
 * Fresh.Frames. Results that wait on elapsed time, such as table rebuilds and held buttons,
 * therefore depend on the frame count and step given. Main's static fields are shared by both
 * screens and the tests, so each test starts fresh before setting them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The jobs of the ballistics and settings screens, through the components as the example joins them.
/// </summary>
public class ScreenTests
{
    /// <summary>
    /// Returns the controller after one frame, so the start-up values are already on screen when a
    /// test reads them.
    /// </summary>
    static BalisticController Open()
    {
        Fresh.Start();
        Scene.BuildScreens();
        Fresh.Frames(1);
        return Scene.balistic;
    }

    [Fact]
    public void StartShowsStoredValuesAndTablesInYardsAndInMetres()
    {
        Open();
        Assert.Equal("10", Fresh.Text(8));
        Assert.Equal("0.475", Fresh.Text(32));
        // The BC slider holds the coefficient times 100, so a slider value of 47.5 reads back as
        // 0.475.
        Assert.Equal(0.475f, Scene.balistic.optionBalistic[4].GetComponent<Slider>().value / 100f, 4);
        Assert.Equal("2", Fresh.Text(40));
        Assert.Equal("1576", Fresh.Text(55));
        Assert.Equal("111", Fresh.Text(103));
        // Zero range 0: the path rows are the drop rows, in MOA at 1.0475 inch per 100 yards.
        Assert.Equal((2 / 1.0475f).ToString("#.00"), Fresh.Text(72));

        // A second fresh start sets metres, mils and m/s before the screens are built, and the
        // same stored data shows converted, so the units are read at build time.
        Fresh.Start();
        Main.DistanceIsYard = false;
        Main.IsMOA = false;
        Main.IsWindMph = false;
        Scene.BuildScreens();
        Fresh.Frames(1);
        Assert.Equal("5", Fresh.Text(40));
        Assert.Equal("1", Fresh.Text(72));
        Assert.Equal("3", Fresh.Text(89));
        Assert.Equal("m", Fresh.Text(12));

        // The stored altitude is in feet: a start in metres shows it divided by 3.28084.
        Fresh.Start();
        Main.DistanceIsYard = false;
        Main.AltitudeValue = 1000;
        Scene.BuildScreens();
        Fresh.Frames(1);
        Assert.Equal("305", Fresh.Text(11));
    }

    [Fact]
    public void EveryFrameShowsWindDistanceAndCorrections()
    {
        BalisticController b = Open();
        // Telemetry distance is read each frame, so one frame is enough for the distance and the
        // corrections to update.
        Main.TargetDistanceTelemetry = 500;
        Fresh.Frames(1);
        Assert.Equal("500", Fresh.Text(22));
        Assert.Equal("1.3 inch", Fresh.Text(124));
        Assert.Equal("3 H", Fresh.Text(128));
        Assert.Equal("10 mPh", Fresh.Text(127));
        // Drift = 10 × 8 / 5 = 16 in, shown negated; 16 / 5.2375 MOA rounds to 3 MOA.
        Assert.Equal("10x(8/5) = -16", Fresh.Text(131));
        Assert.Equal("→ 3.00", Fresh.Text(132));
        // Arrow angles are compared as z Euler angles with a two-decimal tolerance to allow for
        // float drift.
        Assert.Equal(270f, b.optionBalistic[37].transform.localEulerAngles.z, 2);
        Assert.Equal(20f, b.optionBalistic[36].transform.localEulerAngles.z, 2);

        // The player turns: the wind at 300° to the heading is half effective and comes from 1 H.
        Main.mapWindDirection = 330;
        Main.orientationPlayer = 30;
        // 330 − 30 = 300°, and the shown effective wind is 10 × 0.5 = 5 mph.
        Fresh.Frames(1);
        Assert.Equal("5 mPh", Fresh.Text(130));
        Assert.Equal("1 H", Fresh.Text(128));

        // At a heading of 200° the wind is at 330 − 200 = 130°, and both correction texts fall
        // back to " ? ".
        Main.orientationPlayer = 200;
        Fresh.Frames(1);
        Assert.Equal(" ? ", Fresh.Text(132));
        Assert.Equal(" ? ", Fresh.Text(134));

        // After pressing start, both checked panels are hidden one frame later.
        b.ButtonStartIsPressed();
        Fresh.Frames(1);
        Assert.False(b.optionBalistic[135].activeSelf);
        Assert.False(b.optionBalistic[136].activeSelf);

        // In metres the correction is counted in quarter-MOA clicks too: 3 MOA is 12 clicks.
        Main.mapWindDirection = 0;
        Main.orientationPlayer = 0;
        // The dropdown value is set first, then the handler reads it.
        b.optionBalistic[23].GetComponent<Dropdown>().value = 1;
        b.ActionDropSelectDistanceUnitChange();
        Fresh.Frames(1);
        Assert.Equal("→ 3.00", Fresh.Text(132));
        Assert.Equal(12f, Main.DecalageTotalBulletDirectionClic);
    }

    [Fact]
    public void HeldTurretButtonsRepeatEveryFiftiethOfASecondInMoaAndMils()
    {
        BalisticController b = Open();
        // With 0.05 s frames, two held frames leave the Y turret at −2 clicks, and the three
        // frames after release add none. The shown ".50" is 2 clicks × 0.25 MOA.
        b.ButtonScopeUpIsPressed();
        Fresh.Frames(2, 0.05f);
        b.ButtonScopeUpIsRelease();
        Fresh.Frames(3, 0.05f);
        Assert.Equal(-2f, b.clicTourrelleY);
        Assert.Equal(".50", Fresh.Text(24));
        b.ButtonScopeLeftIsPressed();
        Fresh.Frames(1, 0.05f);
        b.ButtonScopeLeftIsRelease();
        Assert.Equal("-.25", Fresh.Text(25));

        // Scope dropdown value 1 turns Main.IsMOA off and relabels the unit text as Mils.
        b.optionBalistic[38].GetComponent<Dropdown>().value = 1;
        b.ActionDropdownUnitScopeChange();
        Assert.False(Main.IsMOA);
        Assert.Equal("2", Fresh.Text(24));
        Assert.Equal("Mils", Fresh.Text(120));
        // The frame's totals are the computed correction plus the turret: cm = clicks × click × 2.54.
        Fresh.Frames(1, 0.01f);
        Assert.Equal(Mathf.Round(Main.DecalageTotalBulletHauteurClic * Main.ValeurClicMils * 2.54f), Main.DecalageTotalBulletHauteurCm);

        // Yards with the wind in m/s: each frame still starts the totals from the correction.
        b.optionBalistic[13].GetComponent<Dropdown>().value = 1;
        b.ActionDropWindUnitChange();
        Fresh.Frames(1, 0.01f);
        // The total is captured after one frame and compared after three more; equal values show
        // the totals are recomputed each frame, not accumulated.
        float clicks = Main.DecalageTotalBulletHauteurClic;
        Fresh.Frames(3, 0.01f);
        Assert.Equal(clicks, Main.DecalageTotalBulletHauteurClic);
    }

    [Fact]
    public void UnitSwitchRebuildsTheTablesOneSecondAfterTheLastChange()
    {
        BalisticController b = Open();
        // Switching to metres also forces the wind dropdown to m/s and clears IsWindMph.
        b.optionBalistic[23].GetComponent<Dropdown>().value = 1;
        b.ActionDropSelectDistanceUnitChange();
        Assert.Equal("M", Fresh.Text(121));
        Assert.Equal(1, b.optionBalistic[13].GetComponent<Dropdown>().value);
        Assert.False(Main.IsWindMph);
        // The temperature change 0.6 s after the switch restarts the one-second wait. At 1.5 s
        // after the switch, but only 0.9 s after the last change, the table still shows its old
        // "2".
        Fresh.Frames(6, 0.1f);
        b.ActionButtonTemperaturePlus();
        Fresh.Frames(9, 0.1f);
        Assert.Equal("2", Fresh.Text(40));
        // Two more 0.1 s frames carry it past one second since the last change, and the table is
        // rebuilt.
        Fresh.Frames(2, 0.1f);
        // The expected row comes from a table built with temperature 66, one press above the start
        // value of 65, and is scaled by 2.54 before rounding.
        float drop100 = new TableCreator.TableData(2700, 168, 0.475f, 0, 100, 0, 66, 1.09f, 0).Drop[10];
        Assert.Equal(Mathf.Round(drop100 * 2.54f).ToString(), Fresh.Text(40));
        Assert.NotEqual("2", Fresh.Text(40));

        // Wind unit switches act only in yards.
        b.optionBalistic[13].GetComponent<Dropdown>().value = 0;
        b.ActionDropWindUnitChange();
        Assert.False(Main.IsWindMph);

        // 66 °F shown in Celsius is (66 − 32) × 5 / 9 = 18.9, which displays as 19.
        b.optionBalistic[18].GetComponent<Dropdown>().value = 1;
        b.ActionDropTemperatureUnitChange();
        Assert.Equal("°C", Fresh.Text(30));
        Assert.Equal("19", Fresh.Text(31));
        b.optionBalistic[21].GetComponent<Dropdown>().value = 1;
        b.ActionDropPressureUnitChange();
        Assert.Equal("hPa", Fresh.Text(12));
        Assert.Equal("1013", Fresh.Text(11));

        // The altitude is stored in feet: metres show it divided by 3.28084.
        Main.AltitudeValue = 1000;
        b.ActionDropSelectDistanceUnitChange();
        Assert.Equal("305", Fresh.Text(11));
    }

    [Fact]
    public void WeatherButtonsKeepTheirLimits()
    {
        BalisticController b = Open();
        // One press moves the start wind of 10 mph to 11, which is shown after one frame.
        b.ActionButtonWindPlus();
        Fresh.Frames(1);
        Assert.Equal("11 mPh", Fresh.Text(130));
        // Fourteen more presses would reach 25, but the value stops at 21.
        for (int i = 0; i < 14; i++) b.ActionButtonWindPlus();
        Assert.Equal(21f, Main.windValue);
        // In m/s, one press from 20 reaches 22, while text 8 keeps showing the start value of 10.
        Main.IsWindMph = false;
        Main.windValue = 20;
        b.ActionButtonWindPlus();
        Assert.Equal(22f, Main.windValue);
        Assert.Equal("10", Fresh.Text(8));
        // Minus at 0 leaves the wind at 0.
        Main.windValue = 0;
        b.ActionButtonWindMinus();
        Assert.Equal(0f, Main.windValue);

        // Temperature stops at 150 going up and at 0 going down.
        Main.TemperatureValue = 149;
        b.ActionButtonTemperaturePlus();
        b.ActionButtonTemperaturePlus();
        Assert.Equal(150, Main.TemperatureValue);
        Main.TemperatureValue = 0;
        b.ActionButtonTemperatureMinus();
        Assert.Equal(0, Main.TemperatureValue);

        // The pressure buttons step the stored altitude by 10 and stop at 0.
        b.ActionButtonPressurePlus();
        Assert.Equal(10f, Main.AltitudeValue);
        b.ActionButtonPressureMinus();
        b.ActionButtonPressureMinus();
        Assert.Equal(0f, Main.AltitudeValue);
        // With the pressure dropdown on hPa, a minus press leaves the shown pressure at 1011.
        b.optionBalistic[21].GetComponent<Dropdown>().value = 1;
        b.ActionButtonPressureMinus();
        Assert.Equal("1011", Fresh.Text(11));

        b.ActionWindDirectionHourChangeTo1();
        Assert.Equal(30f, Main.mapWindDirection);
        Assert.Equal(4, b.windDirectionHour);
        Assert.Equal(240f, b.optionBalistic[37].transform.localEulerAngles.z, 2);
        // From hour 12, the next hour wraps to 1.
        b.windDirectionHour = 12;
        b.ActionWindDirectionHourChangeTo1();
        Assert.Equal(1, b.windDirectionHour);
    }

    [Fact]
    public void RifleSlidersSelectSaveAndSetters()
    {
        BalisticController b = Open();
        // Slider values are scaled on their way into Main: BC 30 becomes 0.3 (÷100) and zero 2.5
        // becomes 250 (×100), while weight and velocity pass through unchanged.
        b.optionBalistic[4].GetComponent<Slider>().value = 30;
        b.ActionSliderBCChange();
        b.optionBalistic[5].GetComponent<Slider>().value = 150;
        b.ActionSliderWeightChange();
        b.optionBalistic[6].GetComponent<Slider>().value = 2900;
        b.ActionSliderVelocityChange();
        b.optionBalistic[7].GetComponent<Slider>().value = 2.5f;
        b.ActionSliderZeroChange();
        Assert.Equal(0.3f, Main.BCValue, 5);
        Assert.Equal(150f, Main.WeightValue);
        Assert.Equal(2900f, Main.VelocityValue);
        Assert.Equal(250f, Main.ZeroRangeValue);
        Assert.Equal("250", Fresh.Text(35));
        // 61 frames of 1/60 s run just over one second, so the table is rebuilt from the new rifle
        // values at temperature 65.
        Fresh.Frames(61, 1f / 60f);
        Assert.Equal(new TableCreator.TableData(2900, 150, 0.3f, 0, 100, 0, 65, 1.09f, 250).Drop[160].ToString(), Fresh.Text(55));

        // The select handler takes the rifle name from the button's child Text.
        b.optionBalistic[0].GetComponentInChildren<Text>().text = "338 Lapua";
        b.ActionSelectRifleClicked();
        Assert.Equal("338 Lapua", b.nameRifle);
        // Saving stores the scope dropdown's unit.
        b.ActionSaveClicked();
        Assert.True(Main.IsMOA);
        // With the scope dropdown at 1, two saves leave IsMOA false.
        b.optionBalistic[38].GetComponent<Dropdown>().value = 1;
        b.ActionSaveClicked();
        b.ActionSaveClicked();
        Assert.False(Main.IsMOA);

        // The distance setter writes into Main.DistanceIsYard, and the other two setters write
        // into controller fields.
        b.changeWindDefaultUnit(false);
        b.changeDistanceDefaultUnit(false);
        b.changeVelocity(3000);
        Assert.False(b.windDefaultUnit);
        Assert.False(Main.DistanceIsYard);
        Assert.Equal(3000f, b.velocity);
    }

    [Fact]
    public void SettingsSwitchNoticeAndMaps()
    {
        Open();
        Settings s = Scene.settings;
        // The notice is a trial check from a fixed date long past: it is shown.
        Assert.True(s.optionPanels[8].activeSelf);
        Assert.False(s.optionPanels[4].activeSelf);
        // Switching with the wind at 60° stores 5, half the start wind of 10, as the full-effect
        // wind.
        Main.mapWindDirection = 60;
        s.SwitchSnieprSpotter();
        Assert.Equal(5f, Main.windValueFullEffect);
        Fresh.Frames(1);
        // After one frame the switched panels show, and a second switch hides panel 1 again.
        foreach (int i in new[] { 1, 4, 5, 6, 7 }) Assert.True(s.optionPanels[i].activeSelf);
        s.SwitchSnieprSpotter();
        Fresh.Frames(1);
        Assert.False(s.optionPanels[1].activeSelf);

        // Six dropdown values request five scenes, map1 to map5 in order.
        for (int v = 0; v <= 5; v++)
        {
            s.optionPanels[7].GetComponent<Dropdown>().value = v;
            s.ActionDropdownMapChange();
        }
        Assert.Equal(new[] { "map1", "map2", "map3", "map4", "map5" }, SceneManager.requestedScenes);
    }

    [Fact]
    public void CalculatorOffsetsFromTableRowsAndTurrets()
    {
        Fresh.Start();
        HowTo.tourrelleStaticX = 1;
        HowTo.tourrelleStaticY = 2;
        // The turret offsets come from HowTo's static fields, which are set before the component
        // is created.
        Calculator c = new GameObject("calc").AddComponent<Calculator>();
        // 250 m: rows 2 and 3 (-40, -60) give -50, the Y turret adds 2 × 2.5.
        Assert.Equal(-45f, c.CalculDecallageY(250), 3);
        // 250 m, wind 5 at 90°: 25 × 5 / 10 × cos(180°) plus the X turret's 1 × 2.5.
        Assert.Equal(-10f, c.CalculDecallageX(250, 5, 90), 2);
        Assert.Equal(-45f, c.CalculDecallageY(0), 3);
        // 1850 m: rows 18 and 19 (-360, -380) give -370, the Y turret adds 2 × 18.5.
        Assert.Equal(-333f, c.CalculDecallageY(1850), 3);
        // The setter stores the value unchanged in valDecallageY.
        c.myCalculatorData.SetDecallageY(7);
        Assert.Equal(7f, c.myCalculatorData.valDecallageY);
    }

    [Fact]
    public void RotationSpinsEachFrameAndRagdollLooksAtItsRoot()
    {
        Open();
        // After three frames the AS_rotation object is expected at 20° about z.
        Fresh.Frames(3);
        AS_rotation r = (AS_rotation)Object.FindObjectOfType(typeof(AS_rotation));
        Assert.Equal(20f, r.transform.localEulerAngles.z, 2);
        // The ragdoll's LootAtObject is expected to be the object named Soldier.
        AS_RagdollReplace ragdoll = (AS_RagdollReplace)Object.FindObjectOfType(typeof(AS_RagdollReplace));
        Assert.Equal("Soldier", ragdoll.LootAtObject.name);
    }
}
