using UnityEngine;
using DG.Tweening;

// the flower of the hat : a click boops it
public class hatFlower : MonoBehaviour
{
	Hat hat;
	Vector3 baseScale;

	public void Init(Hat _hat)
	{
		hat = _hat;
		baseScale = transform.localScale;
	}

	void OnMouseUpAsButton()
	{
		if (R.get.objHolder.currentObject.onMap) return;

		DOTween.Kill("TweenFlowerHat");
		transform.localScale = baseScale;
		transform.DOPunchScale(baseScale * 0.3f, 0.4f, 8, 0.5f).SetId("TweenFlowerHat");
		hat.PlayBoop();
	}
}
