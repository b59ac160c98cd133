/*
 * Rotates its object each frame by Speed, in Euler degrees per frame.
 */
using UnityEngine;

public class AS_rotation : MonoBehaviour {

	public Vector3 Speed;
	
	void Start () {
	
	}
	
	void Update () {
	transform.Rotate(Speed);
	}
}
