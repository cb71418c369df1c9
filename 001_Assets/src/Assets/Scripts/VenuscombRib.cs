/*
 * Venus comb rib whose collider stays off until Activate. A press, or entering with a button or
 * finger already down, marks the rib as dragged. Releasing over it, or leaving it while dragged
 * when a cockle save value is above zero, punches it and reports its id to the parent Venuscomb.
 */
using UnityEngine;
using DG.Tweening;

public class VenuscombRib : MonoBehaviour {

	private bool isDragged;
	public Venuscomb parentScript;
	public int ribID;
	
	[HideInInspector]
	public Transform mesh;
	[HideInInspector]
	public MeshCollider col;

	public void Init(){
		mesh = transform.GetChild(0);
		col = GetComponent<MeshCollider>();
		col.enabled = false;
	}
	
	void OnMouseDown(){
		isDragged = true;
	}
	
	void OnMouseEnter(){
		R.get.SetCursorClick();
		if (Input.GetMouseButton(0) || Input.touchCount > 0) {
			isDragged = true;
		}
	}
	
	void OnMouseExit(){
		R.get.SetCursorNormal();
		if (isDragged) {
			if(R.get.saveManager.saveCockle[3] > 0){
				Debug.Log("EXIT !");
				Shake ();
				parentScript.ShakeRib(ribID);
			}
			isDragged = false;
		}
	}
	
	void OnMouseUp(){
		if (isDragged) {
			Debug.Log("UP !");
			isDragged = false;
			Shake ();
			parentScript.ShakeRib(ribID);
		}
	}
	
	public void Activate(){
		col.enabled = true;
	}
	
	public void Deactivate(){
		col.enabled = false;
	}

	public void Shake(){
		// Completing the previous punch first keeps rotations from stacking on an already turned
		// mesh.
		DOTween.Kill(name+"ribtween", true);
		mesh.DOPunchRotation(Vector3.right * -7, .3f, 10, 1).SetEase(Ease.OutQuad).SetId(name+"ribtween");
	}

	public void ShakeStrong(){
		DOTween.Kill(name+"ribtween", true);
		mesh.DOPunchRotation(Vector3.right * -11, .5f, 10, 1).SetEase(Ease.OutQuad).SetId(name+"ribtween");
	}
}
