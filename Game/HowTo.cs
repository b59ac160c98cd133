using UnityEngine;

/// <summary>
/// How-to screen state shared by other scripts: the turret values a new ScopeData starts from, and
/// whether the spotter view is shown.
/// </summary>
public class HowTo : MonoBehaviour
{
    public static float tourrelleStaticX;
    public static float tourrelleStaticY;
    public static bool spotterShow;
}
