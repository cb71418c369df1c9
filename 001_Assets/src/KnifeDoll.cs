using UnityEngine;
using DG.Tweening;

// a knife of the Spookydoll (KnifeCont) or of the Ouija (KnifePrefab)
public class KnifeDoll : MonoBehaviour {

	[HideInInspector]
	public Collider col;
	[HideInInspector]
	public Rigidbody rig;
	[HideInInspector]
	public Transform inside;
	[HideInInspector]
	public bool isFirstDagger;

	// _collide : false for the doll, so that the knives stuck in it do not push its ragdoll
	public void Init(bool _collide) {
		col = GetComponent<Collider>();
		rig = GetComponent<Rigidbody>();
		inside = transform.Find("inside");

		rig.isKinematic = true;
		col.enabled = _collide;
		isFirstDagger = false;
	}

	// the first dagger does not fall with the others : it flies to the player, who keeps it
	public void AnimFirstDagger() {
		transform.DOMove(new Vector3(0, 0, -2), 0.6f).SetEase(Ease.OutQuad);
		transform.DOLocalRotate(new Vector3(0, 0, 360), 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
		transform.DOScale(2.5f, 1f).SetEase(Ease.InQuart).SetDelay(0.7f);
		transform.DOMoveY(-8.1f, 1.2f).SetEase(Ease.InCubic).SetDelay(0.7f).OnComplete(EndFirstDagger);
	}

	void EndFirstDagger() {
		Destroy(gameObject);
	}
}
