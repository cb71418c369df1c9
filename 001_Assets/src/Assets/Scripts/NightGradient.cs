using UnityEngine;
using DG.Tweening;

// fond qui apparait en fondu par dessus le ciel: le degrade de nuit ("NightGradient/nightGradient") et la nappe spooky ("Naperon/naperon")
// Scene: a MeshRenderer whose material colour holds the alpha it shows at.
public class NightGradient : MonoBehaviour
{
	private MeshRenderer mesh;
	private float baseAlpha;

	// Init: cache
	public void Init()
	{
		mesh = GetComponent<MeshRenderer>();
		baseAlpha = mesh.material.color.a;
		mesh.material.color = mesh.material.color.WithAlpha(0);
		mesh.enabled = false;
	}

	// montre ou cache en fondu
	public void Activate(bool on)
	{
		DOTween.Kill(this);
		if (on)
		{
			mesh.enabled = true;
			mesh.material.DOFade(baseAlpha, 0.6f).SetEase(Ease.OutSine).SetId(this);
		}
		else
		{
			mesh.material.DOFade(0, 0.6f).SetEase(Ease.InSine).SetId(this).OnComplete(Hide);
		}
	}

	void Hide()
	{
		mesh.enabled = false;
	}
}
