using UnityEngine;
using DG.Tweening;

// bouton 3D des menus (mesh + collider). Scene: clickMethod names the handler to call, e.g. "ClickHome";
// it goes to the SettingsManager above the button if there is one, else to the UIManager.
public class ButtonUI : MonoBehaviour
{
	public string clickMethod;

	[HideInInspector]
	public Collider coll;
	private MeshRenderer mesh;
	private Material baseMaterial;
	private Vector3 baseScale;
	private MonoBehaviour manager;

	// Init le bouton
	public void Init()
	{
		coll = GetComponent<Collider>();
		mesh = GetComponent<MeshRenderer>();
		// Kept so ResetMaterialInstance can go back to the shared material after an instance copy
		// was made.
		baseMaterial = mesh.sharedMaterial;
		baseScale = transform.localScale;

		manager = GetComponentInParent<SettingsManager>();
		if (manager == null)
			manager = R.get.uiManager;
	}

	void OnMouseUpAsButton()
	{
		SetBaseScale();
		// SetBaseScale kills the running tween first, so quick repeated clicks punch from
		// baseScale instead of growing.
		transform.DOPunchScale(baseScale * 0.15f, 0.2f, 1, 0).SetId(this);
		manager.SendMessage(clickMethod);
	}

	// active le bouton
	public void Enable()
	{
		coll.enabled = true;
		DOTween.Kill(this);
		transform.DOScale(baseScale, 0.15f).SetEase(Ease.OutSine).SetId(this);
	}

	// desactive le bouton (il rapetisse un peu)
	public void Disable()
	{
		coll.enabled = false;
		DOTween.Kill(this);
		transform.DOScale(baseScale * 0.8f, 0.15f).SetEase(Ease.OutSine).SetId(this);
	}

	// active le bouton tout de suite, couleur pleine sur son propre materiau
	public void EnableInstance()
	{
		coll.enabled = true;
		// Reading mesh.material gives this renderer its own copy, so buttons on the shared
		// material keep their colour.
		mesh.material.color = baseMaterial.color;
	}

	// desactive le bouton tout de suite, grise (transparent) sur son propre materiau
	public void DisableInstance()
	{
		coll.enabled = false;
		mesh.material.color = baseMaterial.color.WithAlpha(0.3f);
	}

	// remet le materiau partage (qui suit la palette de l'interface)
	public void ResetMaterialInstance()
	{
		// Destroys that copy, which Unity does not free by itself when the shared material is put
		// back.
		Destroy(mesh.material);
		mesh.sharedMaterial = baseMaterial;
	}

	public void EnableCol()
	{
		coll.enabled = true;
	}

	public void DisableCol()
	{
		coll.enabled = false;
	}

	// remet l'echelle de base
	public void SetBaseScale()
	{
		DOTween.Kill(this);
		transform.localScale = baseScale;
	}

	public Vector3 GetBaseScale()
	{
		return baseScale;
	}
}
