using UnityEngine;
using DG.Tweening;

// raccourci dans le coffre (enfant de "chest/holderObject", nomme comme sa destination: "Plant", "Hydrant", "Heart"...)
// Scene: zone is the key that opens it ("Base" for Plant and Phone, "Chill" for Hydrant, ..., "Ending" for Heart); it needs a Collider.
public class Shortcut : MonoBehaviour
{
	public string zone;

	private Chest chest;
	private Vector3 basePos;
	private Quaternion baseRot;
	private Vector3 baseScale;

	// Init le raccourci
	public void Init(Chest _chest)
	{
		chest = _chest;
		basePos = transform.localPosition;
		baseRot = transform.localRotation;
		baseScale = transform.localScale;
	}

	// clic dans le coffre ouvert: on part vers la destination
	void OnMouseUpAsButton()
	{
		if (chest != null && chest.okClickShortcut) // "holderUpdate/Update" is never given a chest
		{
			chest.ShortcutTo(transform.name);
		}
	}

	// disparait (un autre raccourci est pris)
	public void Hide()
	{
		transform.DOScale(0, 0.3f).SetEase(Ease.InBack);
	}

	// remet le raccourci a sa place
	public void Reset()
	{
		transform.localPosition = basePos;
		transform.localRotation = baseRot;
		transform.localScale = baseScale;
	}
}
