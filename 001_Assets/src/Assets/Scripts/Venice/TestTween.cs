/*
 * On mouse release, plays a sequence on this object. It tilts the object, opens the child "Lid",
 * and spawns a hidden copy of the child "PotPart". It then animates the copy out and closes the
 * lid. Finally it hands the copy to eventManager if another ingredient fits, or destroys it
 * otherwise.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

[ExecuteInEditMode]
public class TestTween : MonoBehaviour {

	#region PRIVATE MEMBERS

	private Transform lid;
	private GameObject potPartPrefab;

	private bool okAnim;

	#endregion

	#region UNITY CALLBACKS

	private void Start () {
		// Anim depends on children named "Lid" and "PotPart" existing.
		lid = transform.Find("Lid").transform;
		potPartPrefab = transform.Find("PotPart").gameObject;
	}

	void OnMouseUp() {
		StartCoroutine(Anim());
	}

	#endregion

	#region PRIVATE METHODS

	private IEnumerator Anim () {
		// Resets the lid so each run starts from a closed lid.
		lid.localPosition = Vector3.zero;
		lid.localRotation = Quaternion.identity;

		// Copies the template's world pose after parenting so the clone appears exactly over it;
		// the template needs an IngredientSpooky component.
		IngredientSpooky potPart = Instantiate(potPartPrefab).GetComponent<IngredientSpooky>();
		potPart.transform.parent = transform;
		potPart.transform.position = potPartPrefab.transform.position;
		potPart.transform.rotation = potPartPrefab.transform.rotation;
		potPart.transform.localScale = potPartPrefab.transform.localScale;

		// Kept hidden until the lid has lifted.
		potPart.gameObject.SetActive(false);

		transform.DORotate(new Vector3(-70,-164,179),0.5f).SetEase(Ease.OutQuad);
		// The tilt takes 0.5 s, so this adds a 0.5 s pause.
		yield return new WaitForSeconds(1f);

		lid.DOLocalMoveZ(2f,0.5f).SetEase(Ease.OutSine);
		lid.DOLocalRotate(new Vector3(18.7f,-28.4f,-1.96f), 0.4f).SetEase(Ease.OutSine).SetDelay(0.1f);

		yield return new WaitForSeconds(0.3f);

		potPart.gameObject.SetActive(true);

		potPart.transform.DOLocalMoveZ(3.1f, 0.8f).SetEase(Ease.OutSine);
		potPart.transform.DOLocalMoveX(1.8f, 0.55f).SetEase(Ease.InOutSine).SetDelay(0.3f);
		potPart.transform.DOScale(0.78f,0.3f).SetEase(Ease.OutSine).SetDelay(0.5f);
		potPart.transform.DOLocalRotate(new Vector3(-31,26.7f,40.4f),0.7f).SetEase(Ease.OutSine).SetDelay(0.2f);

		// Covers the longest part tween, the rotation at 0.2 s delay plus 0.7 s.
		yield return new WaitForSeconds(1.2f);

		lid.DOLocalMoveZ(0,0.2f).SetEase(Ease.InSine);
		lid.DOLocalRotate(Vector3.zero,0.15f).SetEase(Ease.OutSine);

		//Animation end
		if (R.get.eventManager.CanAddIngredient()) {
			// The 0.7 s delays let the 0.2 s lid close finish first; scale drops to 65%, e.g. 0.78
			// becomes about 0.51.
			Vector3 localPos = R.get.eventManager.NewIngredient(potPart);

			potPart.transform.DOLocalMove(localPos,0.5f).SetEase(Ease.OutSine).SetDelay(0.7f);
			potPart.transform.DOScale(new Vector3(potPart.transform.localScale.x * 0.65f, 
											  potPart.transform.localScale.y * 0.65f, 
											  potPart.transform.localScale.z * 0.65f),0.35f).SetDelay(0.7f);
		}
		else {
			Destroy(potPart.gameObject);
		}

		okAnim = true;
	}

	#endregion

}
