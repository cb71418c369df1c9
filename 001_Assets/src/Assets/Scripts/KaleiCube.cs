using UnityEngine;
using DG.Tweening;

// cube filme par la camera du kaleidoscope ("Kalei/KaleiCube" et "Kalei/KaleiCubeSpooky"): il tourne pour animer le kaleidoscope
public class KaleiCube : MonoBehaviour
{
	private int typeKalei; // 0 le cube kalei, 1 le cube spooky
	private Quaternion baseRot;

	// Init le cube
	public void Init(int _typeKalei)
	{
		typeKalei = _typeKalei;
		baseRot = transform.localRotation;
	}

	// le cube tourne (le spooky dans l'autre sens, plus lentement)
	public void StartKalei()
	{
		DOTween.Kill(this);
		Vector3 turn = typeKalei == 0 ? new Vector3(360f, 360f, 0) : new Vector3(0, -360f, -360f);
		float duration = typeKalei == 0 ? 30f : 45f;
		transform.DOLocalRotate(turn, duration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetId(this);
	}

	// le kaleidoscope passe derriere (focus, map): le cube s'arrete ou il est
	public void HideKalei()
	{
		DOTween.Kill(this);
	}

	// le kaleidoscope est quitte: le cube s'arrete et revient a sa rotation de depart
	public void StopKalei()
	{
		DOTween.Kill(this);
		transform.localRotation = baseRot;
	}
}
