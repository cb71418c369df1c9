/*
 * A hat carrying a card (HatCard, child 0) and a flower component that it initialises with itself.
 * ClickCard focuses the hat and runs a coroutine that freezes switching, rotation and focus, shows
 * the card after 0.4 s and releases focus 0.65 s later. QuitFocus reverses this: it hides the card
 * and waits 0.4 s before the base focus exit. On that exit it also sets the "Trumpet" secret to 1
 * if it is still 0. The other public methods play clips when callers ask.
 */
using UnityEngine;
using System.Collections;

public class Hat : ObjectBase 
{
	AudioSource interactionClip1, interactionClip2, interactionClip3;
	HatCard card;
	bool okAnim;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		interactionClip1 = R.get.sound.Get(this.name, 3);
		interactionClip2 = R.get.sound.Get(this.name, 4);
		interactionClip3 = R.get.sound.Get(this.name, 5);

		// The card must be the first child and must carry HatCard.
		card = transform.GetChild(0).gameObject.GetComponent<HatCard>();
		card.Init();

		transform.GetComponentInChildren<hatFlower>().Init(this);

		listFocusAngles = new System.Collections.Generic.List<Vector3>();
		listFocusAngles.Add(new Vector3(-67f, 164f, 77f));
	}

	public override void OnStart()
	{
		base.OnStart();
		card.Reset();
	}

	protected override void OnClick()
	{
		base.OnClick();
	}
	public void ClickCard()
	{
		if (!onFocus)
		{
			SetFocus(1.2f);
			StartCoroutine(ShowCard());
		}
	}

	IEnumerator ShowCard()
	{
		interactionClip1.Play();
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeRotation();
		R.get.objHolder.FreezeFocus();
		yield return new WaitForSeconds(0.4f);
		card.Show();
		yield return new WaitForSeconds(0.65f);
		// Focus stays frozen until the card has finished appearing, so leaving focus cannot cut
		// into the show.
		R.get.objHolder.AllowFocus();
	}
	public void PlayInteractionSound2()
	{
		interactionClip2.Play();
	}

	public override void QuitFocus()
	{
		StartCoroutine(QuitFocusCoroutine());
	}

	IEnumerator QuitFocusCoroutine()
	{
		// Going to the menu is frozen here and is not released in this method.
		R.get.objHolder.FreezeFocus();
		R.get.objHolder.FreezeGoMenu();
		card.Hide();
		yield return new WaitForSeconds(0.4f);
		base.QuitFocus();
		if (R.get.saveManager.listSecrets["Trumpet"] == 0)
		{
			R.get.saveManager.listSecrets["Trumpet"] = 1;
		}
		R.get.objHolder.AllowFocus();
	}

	public void EndShowCard()
	{
	
	}

	public void PlayBoop()
	{
		// PlayOneShot lets repeated boops overlap instead of restarting each other.
		interactionClip3.PlayOneShot(interactionClip3.clip);
	}

	public override void GoMap()
	{
		base.GoMap();
		card.GoMap();
	}
}
