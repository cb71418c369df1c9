/*
 * Jewel spinning in the microscope view. The skull variant reacts only while the event manager has
 * no microscope jewel: it freezes focus, stops spinning, flies in and grows over about 1.7
 * seconds, sets the jewel flag, then restores focus and destroys itself. Other variants just spin,
 * emit particles and play a poke sound.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Virus_jewelHP : MonoBehaviour {
	
	public bool isForSkull;
	private bool stopRot;

	void LateUpdate () {
		if (!stopRot) {
			transform.Rotate(Vector3.up + Vector3.right, 20 * Time.deltaTime);
		}
	}

	void OnMouseDown () {
		if (isForSkull) {
			if (!R.get.eventManager.hasJewelMicroscope) {
				R.get.objHolder.FreezeFocus();
				stopRot = true;
				transform.DOLocalRotate(new Vector3(-20, -173, 164), 1.1f, RotateMode.Fast).SetEase(Ease.OutQuad);
				transform.DOLocalMoveY(-12, .1f, false);
				transform.DOLocalMoveZ(-1.3f, .7f, false).SetEase(Ease.InOutSine);
				transform.DOLocalMoveZ(10.6f, 1f, false).SetDelay(.7f).SetEase(Ease.InOutQuart).OnComplete(EndSkullJewel);
				transform.DOScale(6.65f, 1f).SetDelay(.3f).SetEase(Ease.InQuad);
				MicroscopeZenith mic = (MicroscopeZenith)R.get.objHolder.currentObject;
				mic.pokeSound3();
				R.get.eventManager.hasJewelMicroscope = true;
				R.get.sound.Get("Skull", 5).Play();
			}
		} else {
			transform.DORotate(Vector3.right * UnityEngine.Random.Range(220f, 720f), .7f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart);
			GetComponent<ParticleSystem>().Play();
			transform.GetChild(0).GetComponent<ParticleSystem>().Play();
			MicroscopeZenith mic = (MicroscopeZenith)R.get.objHolder.currentObject;
			mic.pokeSound3();
		}
	}

	void EndSkullJewel () {
		R.get.objHolder.AllowFocus();
		// Detaching removes the jewel from its parent at once, while Destroy only takes effect at
		// the end of the frame.
		transform.parent = null;
		Destroy (this.gameObject);
	}
}
