using UnityEngine;

/// <summary>
/// Base of everything a bullet can hit: it knows the root of its target and the sound of a hit.
/// </summary>
public class AS_BulletHiter : MonoBehaviour {

	public GameObject RootObject;
	public AudioClip[] Sounds = new AudioClip[0];

	void Awake () {
		// Defaults to the hierarchy's top object when none is assigned.
		if (RootObject == null) {
			RootObject = transform.root.gameObject;
		}
	}

	public void AddAudio(Vector3 point) {
		if (Sounds.Length > 0) {
			AudioSource.PlayClipAtPoint(Sounds[Random.Range(0, Sounds.Length)], point);
		}
	}

	/// <summary>
	/// Reports the hit; subclasses add damage and sound before calling it.
	/// </summary>
	public virtual void OnHit(RaycastHit hit, AS_Bullet bullet) {
		print(name + " hit at " + hit.point + " by " + bullet.name);
	}
}
