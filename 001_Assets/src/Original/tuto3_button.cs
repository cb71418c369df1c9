/*
 * Tilts a button to one of four corner angles, advancing one corner per left press while the
 * pointer is over it, until Tuto3 sets open.
 */
using UnityEngine;
using DG.Tweening;

public class tuto3_button : MonoBehaviour {

	// PUBLIC VARS ---------------------------------------------------------
	public bool open;

	// PRIVATE VARS ---------------------------------------------------------
	private int state;
	private float actualY;

//==========-----STANDART METHODS-----==========

	public void Init(){
		open = false;
		state = 0;
		
		actualY = transform.position.y;

	}

	public void OnMouseOver(){
		// OnMouseOver runs each frame while the pointer is over the object, so GetMouseButtonDown
		// catches the frame of the press.
		if (Input.GetMouseButtonDown(0)){
			if(!open){
				switch(state){
					case 0:
						transform.DOLocalRotate(new Vector3(20.623f, -20.623f, 0f), 0.1f).SetEase(Ease.OutQuad);
						break;
					case 1:
						transform.DOLocalRotate(new Vector3(20.623f, 20.623f, 0f), 0.1f).SetEase(Ease.OutQuad);
						break;
					case 2:
						transform.DOLocalRotate(new Vector3(-20.623f, 20.623f, 0f), 0.1f).SetEase(Ease.OutQuad);
						break;
					default:
						transform.DOLocalRotate(new Vector3(-20.623f, -20.623f, 0f), 0.1f).SetEase(Ease.OutQuad);
						break;	
				}
				// Cycles 0, 1, 2, 3, 0; state 3 uses the default case.
				state=(state+1)%4;
			}
		}
	}
}
