/*
 * Plays a scripted sequence in which this transform shows a phone, then a laptop, then a computer,
 * with two movies and two text objects. Start hides all three devices and both texts. Animate then
 * starts a chain in which each step schedules the next, through DOVirtual.DelayedCall or a tween's
 * OnComplete: Animate, Step1 to Step4, Step4_a, Step5 and Step6.
 */
using UnityEngine;
using DG.Tweening;

public class ComputerTrailerHandler : MonoBehaviour {
	[SerializeField] private Transform phone;
	[SerializeField] private Transform laptop;
	[SerializeField] private Transform computer;
	[SerializeField] private GameObject textMain;
	[SerializeField] private GameObject textItchio;
	[SerializeField] private ParticleSystem[] blipParticles;
	[SerializeField] private MovieTexture movie1;
	[SerializeField] private MovieTexture movie2;
	Quaternion rot;
	Vector3 pos;

	[SerializeField] private Transform advBackgrounds;

	// Use this for initialization
	void Start () {
		rot = transform.rotation;
		pos = transform.position;

		phone.gameObject.SetActive(false);
		laptop.gameObject.SetActive(false);
		computer.gameObject.SetActive(false);

		textMain.SetActive(false);
		textItchio.SetActive(false);
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Space)){
		}
	}

	void Animate () {
		// Multiplies the current scale, so each call grows the backgrounds by another 43 percent.
		advBackgrounds.localScale *= 1.43f;

		phone.gameObject.SetActive(true);
		transform.localScale = Vector3.one * 8f;
		transform.position = new Vector3(0, -1.5f, 0f);
		// Tilts the phone back by 10 degrees; Step1 adds 10 degrees to return it.
		phone.Rotate(Vector3.right * -10f);

		movie1.Play();

        DOVirtual.DelayedCall(9f, Step1);
	}

	void Step1 () {
		phone.DOLocalRotate(Vector3.right * 10f, 4f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutCubic);
		transform.DOScale(1f, 4f).SetEase(Ease.InOutCubic);
		// The 630 degree spin (one and three quarter turns) starts after 1.5 s and lasts 4 s.
		// Step2 therefore runs about 5.5 s after Step1, once the scale and move tweens have ended.
		transform.DORotate(Vector3.up * 630f, 4f, RotateMode.LocalAxisAdd).SetDelay(1.5f).SetEase(Ease.InCubic).OnComplete(Step2);
		transform.DOMove(Vector3.zero, 4f).SetEase(Ease.InOutCubic);
	}

	void Step2 () {
		phone.gameObject.SetActive(false);
		laptop.gameObject.SetActive(true);
		movie2.Play();

		// Adds 120 degrees to the earlier 630, for 750 in total: two full turns plus 30.
		transform.DORotate(Vector3.up * 120f, 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);
		transform.DOScale(.65f, 4f).SetEase(Ease.InOutCubic);
		transform.DOMoveY(-2.7f, 4f).SetEase(Ease.InOutSine);
		laptop.GetChild(0).DORotate( -Vector3.up * 150f, 2f, RotateMode.LocalAxisAdd).SetDelay(.7f).SetEase(Ease.OutQuart);
		laptop.DOLocalRotate(-Vector3.up * 60f, 1.5f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutCubic);
		DOVirtual.DelayedCall(5f, Step3);
	}

	void Step3 () {
		textMain.SetActive(true);
        DOVirtual.DelayedCall(4f, Step4);
    }

    void Step4 () {
		textMain.SetActive(false);
		transform.DOMove(Vector3.zero, .3f).SetEase(Ease.InOutSine);
		transform.DOScaleX(0f, .3f).SetEase(Ease.InOutBack);
		// Y takes .32 s against .3 s for X, so its OnComplete fires once both axes have reached
		// zero.
		transform.DOScaleY(0f, .32f).SetEase(Ease.InBack).OnComplete(Step4_a);
	}

	void Step4_a () {
		for (int i = 0; i < blipParticles.Length; i++) {
			blipParticles[i].Play();
		}

        DOVirtual.DelayedCall(.07f, Step5);
    }

    void Step5 () {
		laptop.gameObject.SetActive(false);
		computer.gameObject.SetActive(true);

		// Scale returns from zero on X and Y; Z, left at .65 since Step2, also goes back to 1.
		transform.DOScaleX(1f, .4f).SetEase(Ease.OutBack);
		transform.DOScaleY(1f, .7f).SetEase(Ease.OutBack);
		transform.DOScaleZ(1f, .7f).SetEase(Ease.OutBack);

		transform.DOLocalRotate(-Vector3.right * 15f, 1.7f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad);

		// From() makes the tween start at the given rotation and end at the current one, so the
		// antenna swings in from that pose.
		computer.Find("computer_antenna").DOLocalRotate(new Vector3(90f, -120f, 0), .7f).From().SetEase(Ease.OutCubic);

		// Expects children named computer_key0 to computer_key6. Each key rises .1 from below over
		// a random .5 to .9 s.
		for (int i = 0; i < 7; i++) {
			computer.Find("computer_key"+i).DOLocalMoveZ(computer.Find("computer_key"+i).localPosition.z-.1f, .7f+Random.Range(-.2f, .2f)).From().SetEase(Ease.OutQuad);
		}

        DOVirtual.DelayedCall(1.5f, Step6);
    }

	void Step6 () {
		textItchio.SetActive(true);
	}


}
