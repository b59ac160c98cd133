using UnityEngine;

namespace SydaLin.AltTrees.FloatingOrigin
{
    /// <summary>
    /// Keeps its target near the origin: once the target is farther than distance from it on the
    /// ground plane, every root object moves back by the target's offset and the forest is told.
    /// </summary>
    public class AltFloatingOrigin : MonoBehaviour
    {
        public Transform target;
        public float distance = 500f;
        public AltTrees altTrees;

        void LateUpdate()
        {
            Vector3 offset = target.position;
            offset.y = 0;
            if (offset.magnitude <= distance)
                return;
            foreach (Transform t in FindObjectsOfType<Transform>())
                if (t.parent == null)
                    t.position -= offset;
            altTrees.altTreesManager.setFloatingOriginJump(offset);
        }
    }
}
