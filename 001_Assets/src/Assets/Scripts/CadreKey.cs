using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// la cle d'un cadre du menu des cadres (sur la page de la zone, nommee comme la zone: "Base", "Chill"...)
// Scene: the page holds a Collider (over its key), a child "Key" (the key icon) and a child Image "Fade"
// (the veil CadreManager colours over the frames that are not in front).
// Tapping the key of a complete zone earns the zone key (SaveManager.GetKey); in the frames tutorial the tap ends it.
public class CadreKey : MonoBehaviour
{
	private string zone;
	private int stateKey; // listKeyChest: 0 pas encore prise, 1 prise, 2 utilisee dans le coffre
	private bool isComplete;
	private bool okTurn;
	private Transform key;
	private Vector3 baseScaleKey;
	private Image fade;

	// Init la cle avec son etat sauvegarde
	public void Init(int _stateKey)
	{
		zone = transform.name;
		stateKey = _stateKey;
		key = transform.Find("Key");
		baseScaleKey = key.localScale;
		key.localScale = Vector3.zero;
		fade = transform.Find("Fade").GetComponent<Image>();
	}

	// seule la cle du cadre de face peut etre tournee
	public void AllowTurn2()
	{
		okTurn = true;
	}

	public void FreezeTurn2()
	{
		okTurn = false;
	}

	public void SetFadeColor(Color color)
	{
		fade.color = color;
	}

	public void FadeToColor(Color color)
	{
		fade.DOColor(color, 0.25f).SetId("cadreKey" + zone);
	}

	// a la fermeture du menu
	public void Reset()
	{
		StopAnimTuto();
		DOTween.Kill("cadreKey" + zone);
		key.localScale = Vector3.zero;
		key.localRotation = Quaternion.identity;
		isComplete = false;
		okTurn = false;
	}

	// a l'ouverture du menu: la cle apparait tant qu'elle n'est pas prise
	public void Show()
	{
		if (stateKey == 0)
		{
			key.DOScale(baseScaleKey, 0.3f).SetEase(Ease.OutBack).SetDelay(0.35f).SetId("cadreKey" + zone);
		}
	}

	// la zone est complete: la cle se balance pour etre prise
	public void SetComplete()
	{
		isComplete = true;
		if (stateKey == 0)
		{
			key.DOLocalRotate(new Vector3(0, 0, 12f), 0.6f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.65f).SetId("cadreKey" + zone);
		}
	}

	public void StopAnimTuto()
	{
		StopCoroutine("TapIconCadre");
	}

	// tuto des cadres: la main montre la cle jusqu'a ce que le joueur la touche
	IEnumerator TapIconCadre()
	{
		while (true)
		{
			R.get.tutoHelpers.TapAtPosition(key.position, 0);
			yield return new WaitForSeconds(2.75f);
		}
	}

	void OnMouseUpAsButton()
	{
		if (!okTurn || stateKey != 0)
		{
			return;
		}

		if (R.get.saveManager.seenTuto == 2)
		{
			TurnKey();
			R.get.uiManager.cadreManager.StopAllTutoCadres();
		}
		else if (R.get.saveManager.seenTuto > 2 && isComplete)
		{
			TurnKey();
			key.DOScale(0, 0.3f).SetEase(Ease.InBack).SetDelay(0.5f).SetId("cadreKey" + zone);
			stateKey = 1;
			R.get.saveManager.GetKey(zone);
			if (!R.get.saveManager.CheckIfAnyKeyAvailable())
			{
				R.get.uiManager.HideDotCadre();
			}
		}
	}

	// la cle tourne comme dans une serrure
	void TurnKey()
	{
		DOTween.Kill("cadreKey" + zone);
		key.localRotation = Quaternion.identity;
		key.localScale = baseScaleKey;
		R.get.sound.tapButton.Play();
		key.DOLocalRotate(new Vector3(0, 360f, 0), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad).SetId("cadreKey" + zone);
	}
}
