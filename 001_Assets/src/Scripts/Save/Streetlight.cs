using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Streetlight : ObjectBase {

	List<MothMovement> listMoth;
    Transform mothCont;

	public Streetlight() {

    }

	public override void Init (ObjectData _objectData){
		base.Init (_objectData);
        mothCont = transform.Find("mothCont");
		listMoth = new List<MothMovement> ();
		for (int i = 0; i < mothCont.childCount; i++) {
			// Every child of mothCont needs a MothMovement component.
			listMoth.Add (mothCont.GetChild (i).GetComponent<MothMovement>());
		}
	}

	//Creates Mothes
	public override void OnStart (){
		base.OnStart ();

		//starts invisible
		for (int i = 0; i < listMoth.Count; i++) {
			listMoth [i].gameObject.SetActive (false);
		}

		//for the good secret, starts flying
		if (R.get.saveManager.listSecrets["Moths"] >= 1) {
			for (int i = 0; i < listMoth.Count; i++) {
				listMoth [i].gameObject.SetActive (true);
				listMoth [i].InitStreetlight();
				listMoth[i].StartFlying();
			}
			if (R.get.saveManager.listSecrets["Moths"] == 1) {
				R.get.saveManager.UpdateSecret ("Moths", 99);
			}
		}
	}

	//Remove the parent to let the mothes fall down then reset the mothes on the streetlight
	public override void OnRemove (){
		base.OnRemove ();
		for (int i = 0; i < listMoth.Count; i++) {
			listMoth [i].flyingAway = true;
			// Unparenting keeps the moths in the world while the light is removed. ResetMoths puts
			// them back under mothCont after 3 seconds.
			listMoth[i].transform.parent = null;
		}

		DOVirtual.DelayedCall (3f, ResetMoths);
	}

	public override void GoMap (){
		base.GoMap ();
		//Hide the mothes at the entrance of the sub
		for (int i = 0; i < listMoth.Count; i++) {
			listMoth [i].Hide ();
		}
	}

	public override void LeaveMap (){
		base.LeaveMap ();
		//Shows the mothes at the exit of the sub
		for (int i = 0; i < listMoth.Count; i++) {
			listMoth [i].Show ();
		}
	}

    //Reset the mothes on the streetlights
	void ResetMoths (){
		for (int i = 0; i < listMoth.Count; i++) {
			listMoth[i].transform.parent = mothCont;
			listMoth[i].Reset();
		}
	}
}
