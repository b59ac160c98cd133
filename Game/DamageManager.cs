using UnityEngine;

/// <summary>
/// Health of a target: each hit takes its damage off, and at none left the target dies.
/// </summary>
public class DamageManager : MonoBehaviour {

	public int HP = 100;
	public bool IsDead;

	public void ApplyDamage(int damage, Vector3 force, float distance, int suffix) {
		if (IsDead) {
			return;
		}
		HP -= damage;
		print(name + " takes " + damage + " damage (suffix " + suffix + ") from " + distance.ToString("F1") + " m, force " + force + ", health " + Mathf.Max(HP, 0));
		if (HP <= 0) {
			HP = 0;
			IsDead = true;
			print(name + " is dead");
		}
	}
}
