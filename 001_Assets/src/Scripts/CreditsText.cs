/*
 * Shows a sequence of meshes on this object and its childrenMf, then waits for a click before
 * handing over to CreditsSpiral. Init hides every renderer and the collider. Activate(true) starts
 * the anim coroutine, which swaps meshes[i] and symbolMeshes[i] together on each cycle and pulses
 * until OnMouseUpAsButton sets clicky. It then shrinks away and calls ending on the CreditsSpiral
 * under the same parent.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsText : MonoBehaviour {
	public Mesh[] meshes;
	public Mesh[] symbolMeshes;
	MeshFilter mf;

	public MeshFilter[] childrenMf;
	int currentIndex;

	bool clicky;

	Vector3 tempScale;

	SphereCollider col;

	float timeTr = 1;
	float timePause = 4.1f;

	public void Init () {
		mf = GetComponent<MeshFilter>();
		GetComponent<MeshRenderer>().enabled = false;

		MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in rends) {
			r.enabled = false;
		}

		col = GetComponentInChildren<SphereCollider>();
		col.enabled = false;
	}

	IEnumerator anim () {
		// Saves the resting scale before zeroing it. resetScaleAndHide restores that scale, so a
		// later run saves the right value again.
		tempScale = transform.localScale;
		transform.localScale = Vector3.zero;
		GetComponent<MeshRenderer>().enabled = true;
		MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in rends) {
			r.enabled = true;
		}

		mf.mesh = meshes[0];

		for (int i = 0; i < childrenMf.Length; i++) {
			childrenMf[i].mesh = symbolMeshes[0];
		}


		transform.DOScale(tempScale, timeTr * 2).SetEase(Ease.OutBack);
		transform.DOLocalRotate(Vector3.up * (-710f), timeTr * 2, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);

		// Shows meshes[1] onward, so symbolMeshes needs at least as many entries as meshes. Each
		// cycle takes about 4.1 + .5 + .5 s, plus one frame.
		while (currentIndex < meshes.Length-1) {
			yield return new WaitForSeconds(timePause);
			

			for (int i = 0; i < childrenMf.Length; i++) {
				childrenMf[i].transform.DOLocalRotate(new Vector3(0, 360, 0), timeTr*.5f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuint);
			}

			// Turns to 90 degrees about Y before the swap; after it, the object snaps to -90 and
			// turns to 190.
			transform.DOLocalRotate(new Vector3(0, 90f, 0), timeTr*.5f, RotateMode.Fast).SetEase(Ease.InQuint);
			yield return new WaitForSeconds(timeTr*.5f);
			yield return null;


			currentIndex++;
			mf.mesh = meshes[currentIndex];
			
			for (int i = 0; i < childrenMf.Length; i++) {
				childrenMf[i].mesh = symbolMeshes[currentIndex];

				childrenMf[i].transform.Rotate(Vector3.forward * Random.Range(-10f, 10f));

				childrenMf[i].transform.DOLocalRotate(new Vector3(0, 360, 0), timeTr*.65f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint);
			}
			transform.localEulerAngles = new Vector3(0, -90, 0);
			transform.DOLocalRotate(new Vector3(0,190f, 0), timeTr*.5f, RotateMode.Fast).SetEase(Ease.OutQuint);
			yield return new WaitForSeconds(timeTr*.5f);
		}

		clicky = false;
		// Enabling the collider is what lets OnMouseUpAsButton fire and end the wait.
		col.enabled = true;
		float temp = Time.time;
		while (!clicky) {
			// Scale pulses between .9 and 1 times tempScale; |cos(4t)| repeats every π/4, about
			// .79 s.
			transform.localScale = tempScale * (.9f + .1f * Mathf.Abs(Mathf.Cos((Time.time - temp)*4f)));
			yield return null;
		}

		transform.DOScale(Vector3.zero, timeTr * 2).SetEase(Ease.InBack).OnComplete(resetScaleAndHide);
		transform.DOLocalRotate(Vector3.up * (-1010f), timeTr * 2, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad);
		transform.parent.GetComponentInChildren<CreditsSpiral>().ending();
	}

	void resetScaleAndHide () {
		transform.localScale = tempScale;
		GetComponent<MeshRenderer>().enabled = false;
		MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in rends) {
			r.enabled = false;
		}
		Activate(false);
	}

	public void Activate (bool yes) {
		if (yes) {
			StartCoroutine("anim");
		} else {
			// StopAllCoroutines also ends anim if it is still running. currentIndex resets, so the
			// next run starts again at meshes[0].
			StopAllCoroutines();
			GetComponent<MeshRenderer>().enabled = false;
			currentIndex = 0;
		}
	}

	private void OnMouseUpAsButton() {
		clicky = true;
		col.enabled = false;
	}
}
