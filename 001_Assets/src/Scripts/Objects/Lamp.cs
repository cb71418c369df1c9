/*
 * A lamp with three display states, each setting the lit/unlit meshes, links 1–3 and the ambient
 * loop: lit (link 3), unlit night (link 1) and secret (link 2). Init starts it lit. Clicks trigger
 * the "poot" animation and a sound. OnStart moves the tutorial progress up to 4 if it is lower.
 */
using UnityEngine;

public class Lamp : ObjectBase 
{
	MeshRenderer lampLit;
	MeshRenderer lampUnlit;

	AudioSource interactionClip, loopNight, loopSecret;

	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		lampLit = transform.Find("lamp_toplit").GetComponent<MeshRenderer>();
		lampUnlit = transform.Find("lamp_unlit").GetComponent<MeshRenderer>();

		// Runs before loopNight and loopSecret are fetched; the lit state only needs loopClip.
		LitLamp();

		interactionClip = R.get.sound.Get(this.name, 3);
		loopNight = R.get.sound.Get(this.name, 4);
		loopNight.loop = true;
		loopSecret = R.get.sound.Get(this.name, 5);
		loopSecret.loop = true;
	}

	public override void OnStart()
	{
		base.OnStart();

		if (R.get.saveManager.seenTuto < 4)
			R.get.saveManager.TutoProgress(4);
	}

	public void LitLamp()
	{
		lampLit.enabled = true;
		lampUnlit.enabled = false;
		listLinks[1].Deactivate();
		listLinks[2].Deactivate();
		listLinks[3].Activate();
		// Each state stops the old loop and picks a new one but does not play it here.
		currentLoop.Stop();
		currentLoop = loopClip;
	}

	public void UnlitLamp()
	{
		lampLit.enabled = false;
		lampUnlit.enabled = true;
		listLinks[1].Activate();
		listLinks[2].Deactivate();
		listLinks[3].Deactivate();
		currentLoop.Stop();
		currentLoop = loopNight;
	}

	/// <summary>
	/// The secret state shows the unlit mesh as well; it differs from night only in its link and
	/// loop.
	/// </summary>
	public void LitSecretLamp()
	{
		lampLit.enabled = false;
		lampUnlit.enabled = true;
		listLinks[1].Deactivate();
		listLinks[2].Activate();
		listLinks[3].Deactivate();
		currentLoop.Stop();
		currentLoop = loopSecret;
	}

	protected override void OnClick()
	{
		base.OnClick();
		transform.GetComponent<Animator>().SetTrigger("poot");
		interactionClip.Play();
	}

	protected override void MouseEnter()
	{
		R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}

}
