using UnityEngine;

namespace SydaLin.AltTrees.Physic
{
    /// <summary>
    /// The scene's wind: its object's forward is the direction. With no wind in the scene the speed
    /// is 0.
    /// </summary>
    public class AltWind : MonoBehaviour
    {
        public float speed = 1f;
        static AltWind current;

        void Awake()
        {
            current = this;
        }

        void OnDestroy()
        {
            if (current == this)
                current = null;
        }

        public static float getSpeed()
        {
            return current != null && current.isActiveAndEnabled ? current.speed : 0f;
        }

        public static Vector3 getDirection()
        {
            return current != null ? current.transform.forward : Vector3.forward;
        }
    }
}
