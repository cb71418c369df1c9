using UnityEngine;

// a sock of the Roundcase
public class Sock : MonoBehaviour {

	[HideInInspector]
	public Collider col;
	[HideInInspector]
	public MeshRenderer mesh;
	[HideInInspector]
	public Rigidbody rig;

	[HideInInspector]
	public bool isIn;
	[HideInInspector]
	public bool hasBeenLaunched;
	[HideInInspector]
	public Roundcase roundcase;

	public void Init(){
		col = GetComponent<Collider>();
		mesh = GetComponent<MeshRenderer>();
		rig = GetComponent<Rigidbody>();

		col.enabled = true;
		isIn = false;
		hasBeenLaunched = false;
	}

	// a launched sock falls back into the case (its trigger)
	void OnTriggerEnter(Collider other){
		if(hasBeenLaunched && !isIn && other.isTrigger && other.GetComponentInParent<Roundcase>() == roundcase){
			isIn = true;
			roundcase.PlaySoundSockIn();
		}
	}
}
