/*
 * Drives one secret frame: it pairs itself with the SceneLocket of the same name under
 * contentLocket, tweens the frame in and out of view, and zooms it and restores it. Init must run
 * first, as it finds the child renderers, the scene and its camera. It also records the resting
 * position, scale and rotation that later tweens return to. okClick is false while a tween moves
 * the frame and true once the frame may be clicked.
 */
using UnityEngine;
using DG.Tweening;

public class DisplaySecret : MonoBehaviour {
	[HideInInspector] public MeshRenderer renderFrame;
	[HideInInspector] public MeshRenderer spriteFrame;

	[HideInInspector] public MeshRenderer overlayNormal;
	[HideInInspector] public MeshRenderer overlayLock;

	[HideInInspector] public SceneLocket scene;
	[HideInInspector] public Camera sceneCamera;

	[HideInInspector] public bool discovered;

	[HideInInspector] public MeshRenderer iconPuzzle;

	[HideInInspector] public bool okClick;

	[HideInInspector] public Vector3 startPos;
	[HideInInspector] public Vector3 startScale;
	[HideInInspector] public Vector3 startRot;

	[HideInInspector] public string typeSecret;




	public void Init () {
		renderFrame = transform.Find("RenderFrame").GetComponent<MeshRenderer>();
		spriteFrame = transform.Find("SpriteFrame").GetComponent<MeshRenderer>();
		
		overlayLock = transform.Find("OverlayLocked").GetComponent<MeshRenderer>();
		overlayNormal = transform.Find("Overlay").GetComponent<MeshRenderer>();
		
		// The link to the scene rests only on the two objects having matching names.
		scene = R.get.contentLocket.Find(name).GetComponent<SceneLocket>();
		scene.Init();
		
		sceneCamera = scene.transform.Find("Camera").GetComponent<Camera>();
		// The camera stays off; RenderLocket renders it on demand.
		sceneCamera.enabled = false;

		overlayLock.enabled = false;
		overlayNormal.enabled = false;
		renderFrame.enabled = false;

		startPos = transform.localPosition;
		startScale = transform.localScale;
		startRot = transform.rotation.eulerAngles;
	}

	public void RenderLocket () {
		// Sets the scene up, renders one frame with its camera, then resets the scene, so the
		// rendered frame shows the started state.
		scene.StartScene();
		sceneCamera.Render();
		scene.ResetScene();
	}

	public void ShowTween () {
		okClick = false;
		// Only a stored value of exactly 99 counts as discovered; any other value shows the lock
		// overlay and hides the puzzle icon.
		if (R.get.saveManager.listSecrets[name] == 99) {
			discovered = true;
		} else {
			discovered = false;
		}

		float dur = Random.Range(.85f, 1.2f);
		float delay = Random.Range(0f, .1f);
		// Hops up 95 to 135 units, then lands. With dur 1 and no delay, it peaks at .3 s and lands
		// at .55 s, when SetOkClick runs.
		transform.DOLocalMoveY(startPos.y + 95f + Random.Range(0f, 40f), .3f * dur).SetEase(Ease.OutSine).SetDelay(delay);
		transform.DOLocalMoveY(startPos.y, .25f * dur).SetEase(Ease.InOutSine).SetDelay(.3f * dur + delay).OnComplete(SetOkClick);

		if (discovered) {
			overlayLock.enabled = false;
			overlayNormal.enabled = true;

			iconPuzzle.enabled = true;
		} else {
			overlayLock.enabled = true;
			overlayNormal.enabled = false;

			iconPuzzle.enabled = false;
		}
	}

	public void HideTween () {
		okClick = false;
		float dur = .1f + Random.Range(0f, .15f);
		// A shorter hop, after which okClick stays false.
		transform.DOLocalMoveY(startPos.y + 50f + Random.Range(0f, 80f), dur).SetEase(Ease.OutSine).SetDelay(.1f);
		transform.DOLocalMoveY(startPos.y, .1f).SetEase(Ease.InOutQuart).SetDelay(dur + .1f);
	}

	public void SetOkClick () {
		okClick = true;
	}

	public void HideZoom () {
		okClick = false;
		transform.DOScale(0, .1f).SetEase(Ease.InSine);
	}

	public void ShowZoom () {
		// okClick turns true at once, before the scale tween ends.
		okClick = true;
		transform.DOScale(startScale, .15f).SetEase(Ease.OutSine).SetDelay(Random.Range(0f, .1f));
	}

	public void QuitZoom () {
        R.get.sound.quitZoomLocket.Play();

        okClick = true;
		transform.DOLocalMove(startPos, .25f).SetEase(Ease.OutSine);
		transform.DOLocalRotate(startRot, .32f).SetEase(Ease.OutQuart);
		transform.DOScale(startScale, .28f).SetEase(Ease.OutQuart);

		// Turns off live rendering and swaps back from the render frame to the sprite frame,
		// clearing the camera's target texture and the frame's texture.
		sceneCamera.enabled = false;
		scene.ResetScene();
		spriteFrame.enabled = true;
		renderFrame.enabled = false;

		sceneCamera.targetTexture = null;
		renderFrame.material.mainTexture = null;
	}

	void OnMouseEnter () {
		R.get.SetCursorClick();
	}

	void OnMouseExit () {
		R.get.SetCursorNormal();
	}


}
