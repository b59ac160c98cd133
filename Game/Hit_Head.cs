/*
 * Handles a hit on a head capsule the same way as a body hit, but defaults to triple damage and
 * passes Suffix 2 to the DamageManager.
 */
using UnityEngine;
[RequireComponent(typeof(CapsuleCollider))]
public class Hit_Head : AS_BulletHiter {

    public DamageManager damageManage;
    public int Suffix = 2;
    public float DamageMult = 3;

    // Use this for initialization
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
			// Damage 35 times 3 gives 105.
			int damage= (int)(bullet.Damage*DamageMult);
			damageManage.ApplyDamage(
				damage,
				bullet.transform.forward*bullet.HitForce, distance,
				Suffix
			);
		}
		
		AddAudio(hit.point);
		base.OnHit(hit, bullet);
	}
}
