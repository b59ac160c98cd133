using UnityEngine;

/// <summary>
/// A bullet in flight: it moves along its forward each frame and hands the first collider its path
/// crosses to that object's AS_BulletHiter, then is destroyed.
/// </summary>
public class AS_Bullet : MonoBehaviour {

	public int Damage = 20;
	public float HitForce = 100;
	public float Speed = 800;
	public float LifeTime = 5;
	public Vector3 pointShoot;

	private float timeAlive;

	void Start () {
		pointShoot = transform.position;
	}

	void Update () {
		float step = Speed * Time.deltaTime;
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.forward, out hit, step)) {
			AS_BulletHiter hiter = hit.collider.GetComponent<AS_BulletHiter>();
			if (hiter) {
				hiter.OnHit(hit, this);
			}
			Destroy(gameObject);
			return;
		}
		transform.position += transform.forward * step;
		timeAlive += Time.deltaTime;
		if (timeAlive >= LifeTime) {
			Destroy(gameObject);
		}
	}
}
