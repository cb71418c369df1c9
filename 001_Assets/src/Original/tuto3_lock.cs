/*
 * Makes a single tappable lock. Init labels it and orients it toward its first child. A release
 * over it unlocks it once, flips the child and label, and reports to the parent Tuto3.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class tuto3_lock : MonoBehaviour {

	// PUBLIC VARS ---------------------------------------------------------
	
	// PRIVATE VARS ---------------------------------------------------------

	private TextMeshProUGUI text;
	private string value;

	public bool unlocked;

//==========-----STANDART METHODS-----==========

	public void Init(){

		// The label is the second character of the first child's name; a name under two characters
		// throws.
		value = transform.GetChild(0).name.Substring(1,1);
		
		text = transform.Find("tuto3_lock/Canvas/Text").GetComponent<TextMeshProUGUI>();
		text.text = value;
		
		transform.rotation = Quaternion.LookRotation(transform.GetChild(0).position - transform.position);
		// Both offsets follow the new facing because they are taken after the rotation is set.
		transform.Translate(transform.right*0.004f, Space.World);
		transform.Translate(transform.forward*0.01f, Space.World);
		
		unlocked = false;

	}

	void OnMouseUpAsButton(){
		if(!unlocked){
			unlocked=true;
			transform.GetChild(0).DORotate(Vector3.up*180f, 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.OutExpo);
			transform.parent.Find("tuto3_onOffSphere").GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color32(47,213,135,255));
			
			text.transform.DOLocalRotate(Vector3.right*180f, 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.OutExpo);
			text.fontStyle = FontStyles.Bold;

			// Reports on each unlock, so Tuto3 checks all locks every time.
			transform.GetComponentInParent<Tuto3>().checkButton();
		}
	}

	private void OnMouseEnter(){
		R.get.SetCursorImpulse();
	}

	private void OnMouseExit(){
		R.get.SetCursorFocus();
	}

}
