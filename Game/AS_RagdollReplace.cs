/*
 * Fills in LootAtObject with the root of this object's transform hierarchy when it is left unset.
 */
using UnityEngine;

public class AS_RagdollReplace : MonoBehaviour {

	public GameObject LootAtObject;
	
	void Start () {
			
		if (LootAtObject == null) {
		
			LootAtObject = transform.root.gameObject;
		}
	}
}
