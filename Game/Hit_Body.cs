/*
 * Applies scaled bullet damage to the root's DamageManager when this capsule is hit, then plays
 * impact audio and runs the base hit handling.
 */
using UnityEngine;
[RequireComponent(typeof(CapsuleCollider))]
public class Hit_Body : AS_BulletHiter {

	public int Suffix=0;
	public DamageManager damageManage;	
	public float DamageMult = 1;

	void Start () {
		if (damageManage == null) {
			damageManage = RootObject.GetComponent<DamageManager>();
		}	
	}

	public override void OnHit(RaycastHit hit, AS_Bullet bullet)
	{
		float distance = Vector3.Distance(bullet.pointShoot,hit.point);
		
		if (damageManage)
			 {
				// Truncates toward zero: Damage 25 with DamageMult 1.5 gives 37.
				int damage= (int)(bullet.Damage*DamageMult);
				damageManage.ApplyDamage(damage, bullet.transform.forward*bullet.HitForce, distance, Suffix);
			 }
		
		AddAudio(hit.point);	
		base.OnHit(hit, bullet);
		
	}
}
