/*
 * Holds game-wide state in static fields, so every script shares the same values without needing a
 * reference to a Main instance. Settings flips IsSniper and writes playerWindDirection and
 * windValueFullEffect from mapWindDirection, orientationPlayer and windValue. The Unity callbacks
 * here do nothing.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    public static bool IsSniper = true;
	public static bool IsStart;
	public static bool IsZoom;
	public static bool IsMobile;

	public static float orientationPlayer;
	/// <summary>
	/// Wind direction on the map in degrees; Settings subtracts orientationPlayer from it to get
	/// the angle relative to the player.
	/// </summary>
	public static float mapWindDirection;
	public static float playerWindDirection;
	/// <summary>
	/// windValue scaled by the cosine of playerWindDirection and rounded: windValue 10 at 60
	/// degrees gives round(10 × 0.5) = 5.
	/// </summary>
	public static float windValueFullEffect;
    public static float TargetDistanceTelemetry = 1000;
    public static float TargetDistanceTelemetryImpactGround = 1000;
    public static float ZeroRangeValue;
    public static bool IsMOA= true;
    public static bool DistanceIsYard= true;
    public static float windValue= 10;
    public static string NameRifleValue = "308 Rifle width 150 grains";
    public static float BCValue = 0.475f; //BC of Rifle
    public static float WeightValue=168;// Weight Of BULLET
    public static float VelocityValue=2700; //Muzzle Velocity
    public static bool IsFahrenheit=true;
    public static int TemperatureValue=65;
    public static float AltitudeValue=0;
    public static bool IsAltitude = true;
    public static bool IsWindMph = true;
    public static float DecalageBulletDirection;
    public static float DecalageBulletHauteur;
    public static float DecalageTotalBulletDirectionClic;
    public static float DecalageTotalBulletHauteurClic;
    public static float DecalageTotalBulletDirectionCm;
    public static float DecalageTotalBulletHauteurCm;
    public static float ValeurClicMoa;
    public static float ValeurClicMils;
    public static bool IsSwitchingGun;
    void Start ()
	{


	}
	
	void Update ()
	{

	
	}

	   

}
