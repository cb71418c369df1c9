/*
 * Bacterium in the microscope view that, on click, drifts, spins and squashes through tweens and
 * asks the current MicroscopeZenith object for a poke sound. Each time it is re-enabled, it
 * returns to the randomised pose that Init stored.
 */
using UnityEngine;
using DG.Tweening;

public class Virus_bacteria : MonoBehaviour {

	private Vector3 basePos;
	private Quaternion baserot;

	public void Init () {
		transform.localScale *= Random.Range(.9f, 1.2f);
		transform.Rotate(new Vector3(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-20f, 20f)));
		basePos = transform.localPosition;
		baserot = transform.localRotation;
    }

    void OnEnable ()
    {
        // During the first second, Init may not yet have stored the base pose, so the reset is
        // skipped.
        if (Time.time > 1)
        {
            transform.localPosition = basePos;
            transform.localRotation = baserot;
        }
    }

	void OnMouseDown () {
		transform.DOMove(transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(1f, 2f), .7f, false).SetEase(Ease.OutQuad);
		transform.DOLocalRotate(new Vector3(UnityEngine.Random.Range(-720f, 720f), UnityEngine.Random.Range(-720f, 720f), UnityEngine.Random.Range(-720f, 720f)), .7f).SetEase(Ease.OutQuad);
		transform.DOPunchScale(-transform.localScale * .5f, .2f, 1);
		// The cast throws if the current object is not a MicroscopeZenith.
		MicroscopeZenith mic = (MicroscopeZenith)R.get.objHolder.currentObject;
		mic.pokeSound1();
	}

}
