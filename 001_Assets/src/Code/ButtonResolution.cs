using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// un choix de la liste des resolutions des reglages (copie de "Cont/Resolutions/ResoBase": collider + Text enfant)
public class ButtonResolution : MonoBehaviour
{
	[HideInInspector]
	public int resoW;
	[HideInInspector]
	public int resoH;

	private Text text;
	private Collider col;
	private Vector3 baseScale;

	// Init le bouton
	public void Init()
	{
		text = GetComponentInChildren<Text>();
		col = GetComponent<Collider>();
		baseScale = transform.localScale;
	}

	public void SetText(string _text)
	{
		text.text = _text;
	}

	public void Show()
	{
		col.enabled = true;
		DOTween.Kill(this);
		transform.DOScale(baseScale, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f + Random.Range(0f, 0.15f)).SetId(this);
	}

	public void Hide()
	{
		col.enabled = false;
		DOTween.Kill(this);
		transform.DOScale(0, 0.1f).SetEase(Ease.InBack).SetDelay(Random.Range(0, 0.1f)).SetId(this);
	}

	public void HideInstant()
	{
		col.enabled = false;
		DOTween.Kill(this);
		transform.localScale = Vector3.zero;
	}

	// change la resolution, puis le texte du bouton resolution une fois qu'elle est prise
	void OnMouseUpAsButton()
	{
		SettingsManager settings = R.get.uiManager.settingsManager;
		R.get.sound.tapButton.Play();
		Screen.SetResolution(resoW, resoH, Screen.fullScreen);
		settings.ResolutionSet();
		DOVirtual.DelayedCall(0.1f, settings.UpdateResolutionButton);
	}
}
