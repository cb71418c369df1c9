/*
 * Drives a clickable chest that acts as a hub between the game's objects. Each click reads the
 * saved key states and picks one animation: inserting a pending key, the key-ring tutorial,
 * gathering every key into a final key, using that final key, opening the lid to show shortcuts,
 * or jumping straight to the phone. Init caches child transforms and builds the shortcut and key
 * dictionaries, keyed by child name. OnStart resets the chest and shows the shortcuts whose zone
 * is unlocked. ShortcutTo, SetNewObject and StartEnding then move a chosen shortcut to the centre
 * and hand control to the object holder or to the credits. hasBeenClicked blocks overlapping
 * animations until an animation or Reset clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Chest : ObjectBase
{

	/// <summary>
	/// Lid transform. Opening rotates it to -120 on local Y, and Reset puts it back to identity.
	/// </summary>
	private Transform lid;

	/// <summary>
	/// Guard against starting a second animation. Clicks and the public shortcut entry points set
	/// it. KeyAnim, MegaAnimKey, KeyAnimFinal, KeyRingAnim and Reset clear it. ShowInside and
	/// SwitchPhone leave it set until SetNewObject calls Reset.
	/// </summary>
	private bool hasBeenClicked;
	private int palette;

	/// <summary>
	/// Inner floor of the chest. During a transition its material colour tweens to the destination
	/// palette background and its scale grows by 1.1.
	/// </summary>
	private MeshRenderer bottom;
	private Collider col;
	/// <summary>
	/// Floor colour read in Init before any tween touches it, so Reset can restore the original.
	/// </summary>
	private Color bottomColor;

	//SOUNDS
	private AudioSource interactionClip1;
	/// <summary>
	/// These two clips and interactionClip1 come from the sound registry under this object's name,
	/// at indices 3, 4 and 5. Clip1 plays as the lid opens, clip2 when a key appears, and clip3
	/// when a key turns in the lock.
	/// </summary>
	private AudioSource interactionClip2;
	private AudioSource interactionClip3;

	//KEY
	private Transform keyCont;
	/// <summary>
	/// Final key, hidden until MegaAnimKey reveals it in world space. KeyAnimFinal later parents it
	/// under keyCont and hides it again.
	/// </summary>
	private MeshRenderer keyEnding;
	/// <summary>
	/// Set to true at the end of MegaAnimKey, so the next eligible click plays KeyAnimFinal instead
	/// of gathering the keys again. Neither Reset nor OnStart clears it.
	/// </summary>
	private bool okMegaKey;

	/// <summary>
	/// Local pose of keyCont captured in Init. MegaAnimKey detaches and spins keyCont, then
	/// restores it from these values.
	/// </summary>
	private Vector3 baseKeyContPos;
	private Vector3 baseKeyContRot;
	private Vector3 baseKeyContScale;

	/// <summary>
	/// Handles to the delayed button coroutines, kept so OnClick can stop them before the button
	/// appears.
	/// </summary>
	private Coroutine showButtonUpdate;
	private Coroutine showButtonComputer;

	//GESTION DES CLES
	private Dictionary<string, MeshRenderer> dicoKeys;

	//SHORTCUT
	private Dictionary<string, Shortcut> dicoShortcuts;

	//VARIABLES POUR CLE MEGA KEY
	private Transform keyRingCont;

	//UPDATE
	private Shortcut shortcutUpdate;
	/// <summary>
	/// Public flag set to true when the ShowInside zoom completes and to false when ShortcutTo
	/// starts.
	/// </summary>
	[HideInInspector]
	public bool okClickShortcut;

	/// <summary>
	/// Solid and ghost versions of the chest model. Transitions swap them, and OnStart swaps them
	/// back.
	/// </summary>
	private MeshRenderer baseChest;
	private MeshRenderer ghostChest;

	/// <summary>
	/// Transitions multiply the floor scale by 1.1 and Reset does not undo that, so OnStart
	/// restores this value.
	/// </summary>
	private Vector3 baseBottomScale;

	/// <summary>
	/// Caches every child reference the other methods use, so it must run before OnStart. A missing
	/// child path makes Find return null, and the chained GetComponent call then throws.
	/// </summary>
	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		lid = transform.Find("chest/chest_lid");

		palette = 0;

		bottom = transform.Find("chest/bottomChest").GetComponent<MeshRenderer>();

		col = transform.GetComponent<BoxCollider>();

		baseBottomScale = bottom.transform.localScale;

		baseChest = transform.Find("chest").GetComponent<MeshRenderer>();
		ghostChest = transform.Find("chest/GhostChest").GetComponent<MeshRenderer>();

		ghostChest.enabled = false;

		dicoShortcuts = new Dictionary<string, Shortcut>();

		// Every child of holderObject needs a Shortcut component and a unique name, because
		// Dictionary.Add throws on a duplicate key. All shortcuts start inactive, and SetShortcut
		// decides which ones to show.
		Transform holderObject = transform.Find("chest/holderObject");
		for (int i = 0; i < holderObject.childCount; i++)
		{
			Shortcut shortcut = holderObject.GetChild(i).GetComponent<Shortcut>();
			shortcut.Init(this);
			dicoShortcuts.Add(shortcut.transform.name, shortcut);
			shortcut.gameObject.SetActive(false);
		}

		bottomColor = bottom.material.color;

		keyCont = transform.Find("chest/keyCont");
		baseKeyContPos = keyCont.transform.localPosition;
		baseKeyContRot = keyCont.transform.localRotation.eulerAngles;
		baseKeyContScale = keyCont.transform.localScale;

		dicoKeys = new Dictionary<string, MeshRenderer>();
		// Key renderers are keyed by child name. KeyAnim indexes this dictionary with a zone
		// string, so each zone that can be pending needs a child with exactly that name.
		for (int i = 0; i < keyCont.childCount; i++)
		{
			MeshRenderer tempRenderer = keyCont.GetChild(i).GetComponent<MeshRenderer>();
			dicoKeys.Add(tempRenderer.transform.name, tempRenderer);
			tempRenderer.enabled = false;
		}

		keyEnding = transform.Find("chest/KeyEnding").GetComponent<MeshRenderer>();
		keyEnding.enabled = false;

		keyRingCont = transform.Find("KeyRingCont");
		keyRingCont.gameObject.SetActive(false);

		shortcutUpdate = transform.Find("chest/holderUpdate/Update").GetComponent<Shortcut>();
		shortcutUpdate.gameObject.SetActive(false);

		interactionClip1 = R.get.sound.Get(name, 3);
		interactionClip2 = R.get.sound.Get(name, 4);
		interactionClip3 = R.get.sound.Get(name, 5);
	}

	public override void OnStart()
	{
		base.OnStart();

		// Undoes the floor scale and the ghost-model swap left behind by a previous transition.
		bottom.transform.localScale = baseBottomScale;

		ghostChest.transform.localScale = Vector3.one;
		baseChest.enabled = true;
		ghostChest.enabled = false;

		shortcutUpdate.gameObject.SetActive(false);

		R.get.uiManager.SetMenuActive();

		// The update button appears after a 0.25 s delay. The handle is stored so a click within
		// that delay can cancel it.
		if (R.get.saveManager.shortcutSpooky == 1)
		{
			showButtonUpdate = StartCoroutine(ShowButtonUpdate());
		}

		// The computer button is offered only on non-mobile itch builds, and only once the Ending
		// entry equals 2.
		if (!R.get.mobile && R.get.itch && R.get.saveManager.listKeyChest["Ending"] == 2)
		{
			showButtonComputer = StartCoroutine(ShowButtonComputer());
		}

		// Reset restores the chest and each shortcut first, and then SetShortcut sets which
		// shortcuts are active.
		Reset();
		SetShortcut();

		// With alwaysPhysics on, the chest drops away as soon as it starts.
		if (R.get.eventManager.alwaysPhysics)
		{
			Fall();
		}
	}

	IEnumerator ShowButtonUpdate()
	{
		Debug.Log("SHOW BUTTON UPDATE");
		// The delay lets a click land first. OnClick stops this coroutine and hides the button.
		yield return new WaitForSeconds(0.25f);

		R.get.uiManager.ShowButtonUpdate();
	}

	IEnumerator ShowButtonComputer()
	{
		Debug.Log("SHOW BUTTON COMPUTER");
		yield return new WaitForSeconds(0.25f);

		R.get.uiManager.ShowButtonComputer();
	}

	/// <summary>
	/// A shortcut is shown when the save entry for its zone equals 2, and "Phone" is always shown.
	/// A zone still at 1 stays hidden until KeyAnim activates its shortcut. A zone missing from
	/// listKeyChest makes the indexer throw.
	/// </summary>
	void SetShortcut()
	{
		foreach (KeyValuePair<string, Shortcut> item in dicoShortcuts)
		{
			if (R.get.saveManager.listKeyChest[item.Value.zone] == 2 || item.Key == "Phone")
			{
				item.Value.gameObject.SetActive(true);
			}
			else
			{
				item.Value.gameObject.SetActive(false);
			}
		}
	}

	void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Space) && !hasBeenClicked)
		{
		}
	}

	/// <summary>
	/// The pending buttons are cancelled and hidden on every click, even a click the hasBeenClicked
	/// guard then ignores.
	/// </summary>
	protected override void OnClick()
	{
		base.OnClick();

		if (R.get.saveManager.shortcutSpooky == 1)
		{
			if (showButtonUpdate != null) StopCoroutine(showButtonUpdate);
			R.get.uiManager.HideButtonUpdate();
		}

		if (!R.get.mobile)
		{
			if (showButtonComputer != null) StopCoroutine(showButtonComputer);
			R.get.uiManager.HideButtonComputer();
		}

		if (!hasBeenClicked)
		{
			hasBeenClicked = true;

			if (!R.get.mobile)
			{
				R.get.uiManager.HideQuitAndSettings();
			}

			bool okTuto = false;
			int countTuto = 0;

			// Entries are scanned in dictionary order, and the first entry with value 1 wins. Its
			// key animation starts and the return skips everything below, leaving hasBeenClicked
			// true until KeyAnim ends. Otherwise the scan counts entries equal to 2, excluding
			// "Ending".
			foreach (KeyValuePair<string, int> item in R.get.saveManager.listKeyChest)
			{
				if (item.Value == 1)
				{
					StartCoroutine(KeyAnim(item.Key));
					return;
				}
				if (item.Value == 2 && item.Key != "Ending")
				{
					countTuto++;
					okTuto = true;
				}
			}

			// The tutorial check comes before any key count. While seenTuto is below 1, the key
			// ring plays whatever the counts are.
			if (R.get.saveManager.seenTuto < 1)
			{
				if (R.get.saveManager.fromResetTuto)
				{
					// Progress step 10 after a tutorial reset and step 1 otherwise. Both lead into
					// KeyRingAnim.
					R.get.saveManager.TutoProgress(10);
				}
				else
				{
					R.get.saveManager.TutoProgress(1);
				}

				StartCoroutine("KeyRingAnim");
			}
			else
			{
				if (okTuto)
				{
					// Example: eight zones at 2 with Ending not at 2. The first click runs
					// MegaAnimKey, and the next runs KeyAnimFinal because okMegaKey is now true.
					// Once Ending equals 2, clicks go to ShowInside. With no zone at 2, the click
					// runs SwitchPhone.
					if (countTuto >= 8 && R.get.saveManager.listKeyChest["Ending"] != 2)
					{
						if (okMegaKey)
						{
							StartCoroutine("KeyAnimFinal");
						}
						else
						{
							StartCoroutine("MegaAnimKey");
						}
					}
					else
					{
						StartCoroutine("ShowInside");
					}
				}
				else
				{
					StartCoroutine("SwitchPhone");
				}
			}
		}
	}

	/// <summary>
	/// Turns the chest to face the camera and opens the lid once that 0.65 s turn has finished
	/// (after a 0.75 s wait). It disables the collider so the chest itself takes no more pointer
	/// hits, then zooms in to 5.2. The zoom's OnComplete sets okClickShortcut, so shortcut clicks
	/// are accepted only once the zoom has settled.
	/// </summary>
	IEnumerator ShowInside()
	{
		R.get.objHolder.FreezeRotation();

		transform.DORotate(new Vector3(1.74f, 72.2f, -6.4f), 0.65f).SetEase(Ease.InOutCubic);
		yield return new WaitForSeconds(0.75f);

		interactionClip1.Play();

		lid.DOLocalRotate(new Vector3(0, -120, 0), 0.51f).SetEase(Ease.OutBack);

		yield return new WaitForSeconds(0.44f);

		R.get.eventManager.HideMainMenuBg();
		DisableCollider();

		transform.DOScale(5.2f, 1.25f).SetEase(Ease.InOutCubic).OnComplete(SetOkClickShortcut);

		transform.DORotate(new Vector3(48.6f, 138.1f, -31.4f), 1.05f).SetEase(Ease.InOutQuad).SetDelay(0.2f);
	}

	void SetOkClickShortcut()
	{
		okClickShortcut = true;
	}

	/// <summary>
	/// Route used when no zone has been unlocked. Every shortcut except Phone hides, the chest
	/// opens and dives in (with an orientation that differs on mobile), and the Phone shortcut
	/// slides to the centre after 1.4 s. When it arrives, SetNewObject switches to the phone with
	/// palette 0.
	/// </summary>
	IEnumerator SwitchPhone()
	{
		R.get.objHolder.FreezeRotation();

		foreach (KeyValuePair<string, Shortcut> item in dicoShortcuts)
		{
			if (item.Key != "Phone")
				item.Value.Hide();
		}

		transform.DORotate(new Vector3(1.74f, 72.2f, -6.4f), 0.65f).SetEase(Ease.InOutCubic);
		yield return new WaitForSeconds(0.75f);

		interactionClip1.Play();

		lid.DOLocalRotate(new Vector3(0, -120, 0), 0.51f).SetEase(Ease.OutBack);

		yield return new WaitForSeconds(0.44f);

		R.get.eventManager.HideMainMenuBg();

		if (R.get.mobile)
		{
			transform.DORotate(new Vector3(90f, 180, 0), 1.8f).SetEase(Ease.InQuad);
		}
		else
		{
			transform.DORotate(new Vector3(0, 90, -90), 1.8f).SetEase(Ease.InQuad);
		}

		int destPalette = 0;

		// The floor colour tween starts at 1.7 s and lasts 0.3 s, so it ends with the 2 s scale
		// tween.
		transform.DOScale(5.7f, 2f).SetEase(Ease.InSine);
		bottom.material.DOColor(R.get.paletteManager.GetBackgroundColorFromPalette(destPalette), 0.3f).SetEase(Ease.InCubic).SetDelay(1.7f);

		dicoShortcuts["Phone"].transform.DOLocalMove(Vector3.zero, 0.6f).SetEase(Ease.InOutQuad).OnComplete(delegate { SetNewObject("Phone", destPalette); }).SetDelay(1.4f);

		// Timeline from here: the chest's loop clip stops at 0.7 s, the ghost model replaces the
		// solid one at 1.3 s, and the phone's clips start at 1.7 s.
		yield return new WaitForSeconds(0.7f);
		StopLoopClip();
		yield return new WaitForSeconds(0.6f);

		baseChest.enabled = false;
		ghostChest.enabled = true;

		ghostChest.transform.DOScale(1.1f, 0.4f).SetEase(Ease.InQuad);
		bottom.transform.DOScale(bottom.transform.localScale * 1.1f, 0.4f).SetEase(Ease.InQuad);

		yield return new WaitForSeconds(0.4f);

		R.get.pool.listObjects[R.get.getID["Phone"]].PlayEntryClip();
		R.get.pool.listObjects[R.get.getID["Phone"]].PlayLoopClip();
	}

	/// <summary>
	/// Same dive as SwitchPhone, but it brings out the separate update shortcut, hides every
	/// dictionary shortcut and targets Torchlight with palette 8. It passes isShortcut as true so
	/// SetNewObject takes the rotation from shortcutUpdate. This path keeps the solid chest model.
	/// </summary>
	IEnumerator SwitchShortcutUpdate()
	{
		shortcutUpdate.gameObject.SetActive(true);
		R.get.objHolder.FreezeRotation();

		foreach (KeyValuePair<string, Shortcut> item in dicoShortcuts)
		{
			item.Value.Hide();
		}

		transform.DORotate(new Vector3(1.74f, 72.2f, -6.4f), 0.65f).SetEase(Ease.InOutCubic);
		yield return new WaitForSeconds(0.75f);

		interactionClip1.Play();

		lid.DOLocalRotate(new Vector3(0, -120, 0), 0.51f).SetEase(Ease.OutBack);

		yield return new WaitForSeconds(0.44f);

		R.get.eventManager.HideMainMenuBg();

		if (R.get.mobile)
		{
			transform.DORotate(new Vector3(90f, 180, 0), 1.8f).SetEase(Ease.InQuad);
		}
		else
		{
			transform.DORotate(new Vector3(0, 90, -90), 1.8f).SetEase(Ease.InQuad);
		}

		int destPalette = 8;

		transform.DOScale(5.7f, 2f).SetEase(Ease.InSine);
		bottom.material.DOColor(R.get.paletteManager.GetBackgroundColorFromPalette(destPalette), 0.3f).SetEase(Ease.InCubic).SetDelay(1.7f);

		shortcutUpdate.transform.DOLocalMove(Vector3.zero, 0.6f).SetEase(Ease.InOutQuad).OnComplete(delegate { SetNewObject("Torchlight", destPalette, true); }).SetDelay(1.4f);

		yield return new WaitForSeconds(0.7f);
		StopLoopClip();
		yield return new WaitForSeconds(1f);

		R.get.pool.listObjects[R.get.getID["Torchlight"]].PlayEntryClip();
		R.get.pool.listObjects[R.get.getID["Torchlight"]].PlayLoopClip();
	}

	/// <summary>
	/// Shrinks the chest to nothing over 0.35 s, then after 0.4 s asks the object holder for the
	/// computer and starts its intro.
	/// </summary>
	IEnumerator GoToComputer()
	{
		transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack);
		yield return new WaitForSeconds(0.4f);
		R.get.objHolder.ChangeObjectAndResetRotation(R.get.getID["Computer"]);
		(R.get.objHolder.currentObject as Computer).Intro();
	}

	void DisableCollider()
	{
		col.enabled = false;
	}

	/// <summary>
	/// Maps the destination to a palette index. Any name not listed in the switch, including
	/// "Heart", keeps palette 0. Non-Heart destinations must exist both in dicoShortcuts and in
	/// getID. Their entry and loop clips start immediately, not when the shortcut arrives.
	/// </summary>
	public void ShortcutTo(string destination)
	{
		okClickShortcut = false;

		foreach (KeyValuePair<string, Shortcut> item in dicoShortcuts)
		{
			if (item.Key != destination)
				item.Value.Hide();
		}

		int destPalette = 0;
		switch (destination)
		{
			case "Phone":
				destPalette = 0;
				break;
			case "Plant":
				destPalette = 0;
				break;
			case "Doll":
				destPalette = 4;
				break;
			case "Hydrant":
				destPalette = 1;
				break;
			case "Astrolabe":
				destPalette = 5;
				break;
			case "Torchlight":
				destPalette = 8;
				break;
			case "Hat":
				destPalette = 3;
				break;
			case "Skull":
				destPalette = 9;
				break;
			case "Cockle":
				destPalette = 15;
				break;
			case "Ending":
				destPalette = 3;
				break;
		}

		// The scale tween (1.1 s) ends just before the shortcut's 1.15 s move, so the new object
		// appears after the zoom has finished.
		transform.DOScale(5.7f, 1.1f).SetEase(Ease.InCubic);

		if (R.get.mobile)
		{
			transform.DORotate(new Vector3(90f, 180, 0), 0.9f).SetEase(Ease.InQuad);
		}
		else
		{
			transform.DORotate(new Vector3(0, 90, -90), 0.9f).SetEase(Ease.InQuad);
		}

		bottom.material.DOColor(R.get.paletteManager.GetBackgroundColorFromPalette(destPalette), 0.4f).SetEase(Ease.InCubic).SetDelay(0.7f);

		// "Heart" does not switch objects. It plays the clock sound and, once the heart reaches
		// the centre, hands over to StartEnding.
		if (destination != "Heart")
		{
			dicoShortcuts[destination].transform.DOLocalMove(Vector3.zero, 1.15f).SetEase(Ease.InOutQuad).OnComplete(delegate { SetNewObject(destination, destPalette); });
			R.get.pool.listObjects[R.get.getID[destination]].PlayEntryClip();
			R.get.pool.listObjects[R.get.getID[destination]].PlayLoopClip();
		}
		else
		{
			R.get.sound.Get("Mantelclock", 3).Play();
			dicoShortcuts[destination].transform.DOLocalMove(Vector3.zero, 1.15f).SetEase(Ease.InOutQuad).OnComplete(delegate { StartEnding(destination); });
		}

		baseChest.enabled = false;
		ghostChest.enabled = true;

		ghostChest.transform.DOScale(1.1f, 0.6f).SetEase(Ease.InQuad).SetDelay(0.3f);
		bottom.transform.DOScale(bottom.transform.localScale * 1.1f, 0.6f).SetEase(Ease.InQuad).SetDelay(0.3f);
	}

	/// <summary>
	/// Applies the palette first, then reads the shortcut model's world rotation before the holder
	/// switches objects, so the new object starts at the orientation the shortcut model had. It
	/// re-enables rotation and shows the menu only once seenTuto is at least 2. The final Reset
	/// makes the chest clickable again for its next appearance.
	/// </summary>
	void SetNewObject(string destination, int destPalette, bool isShortcut = false)
	{
		R.get.paletteManager.SetPalette(destPalette);

		Quaternion destRot;

		if (!isShortcut)
		{
			destRot = dicoShortcuts[destination].transform.rotation;
		}
		else
		{
			destRot = shortcutUpdate.transform.rotation;
		}

		R.get.objHolder.ChangeObjectFromShortcut(R.get.getID[destination]);

		R.get.objHolder.currentObject.transform.rotation = destRot;

		R.get.objHolder.currentObject.InitFromShortcut();
		R.get.objHolder.AllowRotation();

		if (R.get.saveManager.seenTuto >= 2)
		{
			R.get.uiManager.ShowMenu();
		}

		Reset();
	}

	/// <summary>
	/// Sets palette 1, stops the loop clip and shrinks the heart over 0.9 s before the credits
	/// start.
	/// </summary>
	void StartEnding(string destination)
	{
		R.get.paletteManager.SetPalette(1);

		StopLoopClip();

		dicoShortcuts[destination].transform.DOScale(0, 0.9f).SetEase(Ease.InBack).OnComplete(StartEnding2);
	}

	void StartEnding2()
	{
		// Deactivating this GameObject also stops any coroutines still running on it.
		gameObject.SetActive(false);

		R.get.creditsSpiral.StartEnding();
		R.get.sound.creditsSong.Play();
	}

	/// <summary>
	/// Restores scale, lid, click guard, collider and floor colour. It leaves the floor's 1.1 scale
	/// and the ghost-model swap for OnStart to undo.
	/// </summary>
	public void Reset()
	{
		foreach (KeyValuePair<string, Shortcut> item in dicoShortcuts)
		{
			item.Value.Reset();
		}
		transform.localScale = Vector3.one;
		lid.localRotation = Quaternion.identity;
		hasBeenClicked = false;
		col.enabled = true;
		bottom.material.color = bottomColor;
	}

	/// <summary>
	/// Spends the pending key for the zone and activates the matching shortcut straight away. The
	/// key flies in from local (15, -11, -13), rises to world Y 2.7, shrinks to 0.08 and slides
	/// into the lock at local X 1.316. It then turns 90° and back using LocalAxisAdd, so its net
	/// rotation is unchanged, and slides out. The whole sequence lasts about 5.1 s.
	/// </summary>
	IEnumerator KeyAnim(string zone)
	{
		R.get.objHolder.FreezeRotation();

		R.get.saveManager.UseKey(zone);

		// Zones not listed here, such as "Ending", activate no shortcut, but dicoKeys[zone] below
		// still needs an entry.
		switch (zone)
		{
			case "Base":
				dicoShortcuts["Plant"].gameObject.SetActive(true);
				break;
			case "Chill":
				dicoShortcuts["Hydrant"].gameObject.SetActive(true);
				break;
			case "Kalei":
				dicoShortcuts["Hat"].gameObject.SetActive(true);
				break;
			case "Astrolabe":
				dicoShortcuts["Astrolabe"].gameObject.SetActive(true);
				break;
			case "Secret":
				dicoShortcuts["Doll"].gameObject.SetActive(true);
				break;
			case "Travel":
				dicoShortcuts["Torchlight"].gameObject.SetActive(true);
				break;
			case "Spooky":
				dicoShortcuts["Skull"].gameObject.SetActive(true);
				break;
			case "Seaside":
				dicoShortcuts["Cockle"].gameObject.SetActive(true);
				break;
		}

		transform.DORotate(new Vector3(-9.5f, 61.7f, -7.2f), 0.4f).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(0.6f);

		interactionClip2.Play();

		dicoKeys[zone].enabled = true;

		Transform key = dicoKeys[zone].transform;

		key.localPosition = new Vector3(15f, -11f, -13f);
		key.localScale = new Vector3(1.2f, 1.2f, 1.2f);

		key.DOMoveY(2.7f, 0.8f).SetEase(Ease.OutQuad);
		key.DOScale(0.55f, 0.65f).SetEase(Ease.OutQuad).SetDelay(0.3f);

		key.DOLocalRotate(new Vector3(-90f, -90, 0), 1.6f).SetEase(Ease.InOutQuad);
		yield return new WaitForSeconds(0.79f);

		key.DOLocalMove(new Vector3(6.32f, -16.8f, 0f), 0.9f).SetEase(Ease.InOutQuad);
		key.DOScale(0.08f, 0.7f).SetEase(Ease.InOutSine);

		yield return new WaitForSeconds(1.2f);

		key.DOLocalMove(new Vector3(1.316f, -16.8f, 0f), 0.65f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(0.92f);

		interactionClip3.Play();

		key.DOLocalRotate(new Vector3(0, 90, 0), 0.29f, RotateMode.LocalAxisAdd).SetEase(Ease.OutSine);
		key.DOLocalRotate(new Vector3(0, -90, 0), 0.23f, RotateMode.LocalAxisAdd).SetEase(Ease.InSine).SetDelay(0.35f);

		yield return new WaitForSeconds(1.1f);

		key.DOLocalMove(new Vector3(16.26f, -16.8f, 0f), 0.48f).SetEase(Ease.InQuad);

		yield return new WaitForSeconds(0.5f);

		// Clearing the guard lets the next click read the save again, for example to insert
		// another pending key.
		R.get.objHolder.AllowRotation();
		hasBeenClicked = false;

		dicoKeys[zone].enabled = false;
	}

	/// <summary>
	/// Detaches keyCont to world position (0, 0, -6.4) and spins it endlessly under the tween id
	/// "RotateKeyCont". The end of this coroutine kills that spin by id. Each key is detached,
	/// placed below, and then parented back under the spinning keyCont one at a time, about 1.85 s
	/// apart.
	/// </summary>
	IEnumerator MegaAnimKey()
	{
		R.get.objHolder.FreezeRotation();

		transform.DORotate(new Vector3(0, 90, 0), 0.4f).SetEase(Ease.OutSine);

		keyCont.parent = null;
		keyCont.transform.position = new Vector3(0, 0, -6.4f);
		keyCont.rotation = Quaternion.identity;
		keyCont.localScale = Vector3.one;
		keyCont.DORotate(new Vector3(0, 0, 360), 5f, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetId<Tweener>("RotateKeyCont").SetLoops(-1, LoopType.Restart);
		yield return new WaitForSeconds(0.1f);

		foreach (KeyValuePair<string, MeshRenderer> key in dicoKeys)
		{
			key.Value.transform.parent = null;
			key.Value.enabled = true;
			key.Value.transform.position = new Vector3(0, -13f, -14f);
			key.Value.transform.rotation = Quaternion.Euler(new Vector3(16.5f, -7f, 74.9f));
			key.Value.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}

		float rayon = 2.75f;
		List<Vector3> listPos = new List<Vector3>();
		List<Vector3> listRot = new List<Vector3>();
		// Slots sit every 45° on a circle of radius 2.75. For example, i = 2 gives an angle of
		// 90°, a position of about (0, 2.75, 0) and a Z rotation of 180. The loop builds exactly
		// eight slots, so listPos[iter] throws if dicoKeys holds more than eight keys.
		for (int i = 0; i < 8; i++)
		{
			listPos.Add(new Vector3(rayon * Mathf.Cos((Mathf.PI / 180) * (i * 45)), rayon * Mathf.Sin((Mathf.PI / 180) * (i * 45)), 0));
			listRot.Add(new Vector3(0, 0, 90 + i * 45));
		}

		yield return new WaitForSeconds(0.8f);

		int iter = 0;
		foreach (KeyValuePair<string, MeshRenderer> key in dicoKeys)
		{
			key.Value.transform.parent = keyCont;

			key.Value.transform.DOScale(0.25f, 1.6f).SetEase(Ease.InOutQuart);
			key.Value.transform.DOLocalMove(listPos[iter], 1.8f).SetEase(Ease.OutCubic);
			key.Value.transform.DOLocalRotate(listRot[iter], 1.8f).SetEase(Ease.OutCubic);
			iter++;

			R.get.sound.Get("Tuto2", 3).Play();

			yield return new WaitForSeconds(1.1f);

			// The integer form of Random.Range excludes its upper bound, so this picks one of the
			// four cases from 0 to 3.
			switch (Random.Range(0, 4))
			{
				case 0:
					R.get.sound.openLocket.Play();
					break;
				case 1:
					R.get.sound.closeLocket.Play();
					break;
				case 2:
					R.get.sound.zoomLocket.Play();
					break;
				case 3:
					R.get.sound.quitZoomLocket.Play();
					break;
			}

			yield return new WaitForSeconds(0.75f);
		}

		yield return new WaitForSeconds(3f);

		foreach (KeyValuePair<string, MeshRenderer> key in dicoKeys)
		{
			key.Value.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack);
			key.Value.transform.DOScale(0, 0.2f).SetEase(Ease.InSine).SetDelay(0.89f);
		}

		yield return new WaitForSeconds(0.6f);

		R.get.sound.Get("Tuto3", 1).Play();

		// The final key starts at scale 0 at the spinning container's position. It grows while
		// dropping to world Y -3.1 and stays visible after this coroutine ends.
		keyEnding.transform.parent = null;
		keyEnding.enabled = true;
		keyEnding.transform.position = keyCont.position;
		keyEnding.transform.rotation = Quaternion.identity;
		keyEnding.transform.localScale = new Vector3(0f, 0f, 0f);

		keyEnding.transform.DOScale(0.45f, 1.2f).SetEase(Ease.InQuad);
		keyEnding.transform.DOMoveY(-3.1f, 1.2f).SetEase(Ease.InQuad);
		keyEnding.transform.DORotate(new Vector3(25.6f, 710.6f, 109f), 1.2f, RotateMode.WorldAxisAdd).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(0.3f);

		R.get.eventManager.FadeColorBackground();

		yield return new WaitForSeconds(0.3f);

		// The spin is killed before keyCont is restored, so the looping tween cannot keep rotating
		// it inside the chest.
		DOTween.Kill("RotateKeyCont");

		keyCont.parent = transform.Find("chest");
		keyCont.transform.localPosition = baseKeyContPos;
		keyCont.transform.localRotation = Quaternion.Euler(baseKeyContRot);
		keyCont.transform.localScale = baseKeyContScale;

		hasBeenClicked = false;
		okMegaKey = true;
	}

	/// <summary>
	/// Spends the "Ending" key and activates the Heart shortcut. It then runs the KeyAnim motion
	/// with the final key: parenting under keyCont keeps its world pose, and it moves toward world
	/// X 1.6, Y 2. Its turn uses absolute RotateMode.Fast targets instead of added angles.
	/// </summary>
	IEnumerator KeyAnimFinal()
	{
		R.get.objHolder.FreezeRotation();
		R.get.saveManager.UseKey("Ending");

		transform.DORotate(new Vector3(-9.5f, 61.7f, -7.2f), 0.4f).SetEase(Ease.OutSine);
		dicoShortcuts["Heart"].gameObject.SetActive(true);
		yield return new WaitForSeconds(0.6f);

		interactionClip2.Play();

		Transform key = keyEnding.transform;

		key.parent = keyCont;

		key.DOMoveY(2f, 0.8f).SetEase(Ease.OutQuad);
		key.DOMoveX(1.6f, 0.8f).SetEase(Ease.OutQuad);
		key.DOScale(0.55f, 0.65f).SetEase(Ease.OutQuad).SetDelay(0.3f);

		key.DOLocalRotate(new Vector3(-90f, -90, 0), 1.6f).SetEase(Ease.InOutQuad);
		yield return new WaitForSeconds(0.79f);

		key.DOLocalMove(new Vector3(6.32f, -16.8f, 0f), 0.9f).SetEase(Ease.InOutQuad);
		key.DOScale(0.08f, 0.7f).SetEase(Ease.InOutSine);

		yield return new WaitForSeconds(1.2f);

		key.DOLocalMove(new Vector3(1.316f, -16.8f, 0f), 0.65f).SetEase(Ease.OutQuad);

		yield return new WaitForSeconds(0.92f);

		interactionClip3.Play();

		key.DOLocalRotate(new Vector3(0, 0, -90f), 0.29f, RotateMode.Fast).SetEase(Ease.OutSine);
		key.DOLocalRotate(new Vector3(-90f, -90, 0), 0.23f, RotateMode.Fast).SetEase(Ease.InSine).SetDelay(0.35f);

		yield return new WaitForSeconds(1.1f);

		key.DOLocalMove(new Vector3(16.26f, -16.8f, 0f), 0.48f).SetEase(Ease.InQuad);

		yield return new WaitForSeconds(0.5f);

		R.get.objHolder.AllowRotation();
		hasBeenClicked = false;

		keyEnding.enabled = false;
	}

	/// <summary>
	/// Tutorial sequence. It saves the chest's rotation, lifts and shrinks the chest, and brings
	/// the key ring forward. The keys fan out to Z angles from -126 to 75.1, roughly 31–37° apart.
	/// The ring mesh is then hidden, each key flies outward and the heart drops.
	/// </summary>
	IEnumerator KeyRingAnim()
	{
		R.get.objHolder.FreezeRotation();

		Transform baseKey = keyRingCont.Find("KeyRing/BaseCont");
		Transform chillKey = keyRingCont.Find("KeyRing/ChillCont");
		Transform kaleiKey = keyRingCont.Find("KeyRing/KaleiCont");
		Transform secretKey = keyRingCont.Find("KeyRing/SecretCont");
		Transform astrolabeKey = keyRingCont.Find("KeyRing/AstrolabeCont");
		Transform travelKey = keyRingCont.Find("KeyRing/TravelCont");
		Transform endingKey = keyRingCont.Find("KeyRing/EndingCont");
		Transform heart = keyRingCont.Find("KeyRing/BaseHeart");

		keyRingCont.gameObject.SetActive(true);

		keyRingCont.parent = null;
		keyRingCont.position = new Vector3(0f, -11.8f, 7f);
		keyRingCont.localScale = new Vector3(1.8f, 1.8f, 1.8f);
		keyRingCont.rotation = Quaternion.Euler(Vector3.zero);

		Vector3 saveRot = transform.rotation.eulerAngles;

		R.get.sound.unfocusObject.Play();

		transform.DORotate(new Vector3(-4.8f, 107f, -15.4f), 0.75f).SetEase(Ease.InOutQuad);
		transform.DOMoveY(2.75f, 0.75f).SetEase(Ease.InOutQuad);
		transform.DOScale(0.7f, 0.75f).SetEase(Ease.InOutQuad);

		yield return new WaitForSeconds(1.05f);

		R.get.sound.Get("Tuto2", 3).Play();

		keyRingCont.DOScale(1f, 0.9f).SetEase(Ease.InCubic);
		keyRingCont.DOMove(new Vector3(0f, 1f, -7f), 1f).SetEase(Ease.OutCubic);
		keyRingCont.DORotate(new Vector3(-15.7f, -36.4f, 3.6f), 0.8f).SetEase(Ease.InOutCubic).SetDelay(0.2f);

		baseKey.DOLocalRotate(new Vector3(0, 0, -125f), 0.55f).SetEase(Ease.InOutBack).SetDelay(0.65f);
		chillKey.DOLocalRotate(new Vector3(0, 0, -115f), 0.65f).SetEase(Ease.InOutBack).SetDelay(0.55f);
		secretKey.DOLocalRotate(new Vector3(0, 0, -105f), 0.7f).SetEase(Ease.InOutBack).SetDelay(0.5f);
		kaleiKey.DOLocalRotate(new Vector3(0, 0, -95f), 0.75f).SetEase(Ease.InOutBack).SetDelay(0.45f);
		astrolabeKey.DOLocalRotate(new Vector3(0, 0, -87f), 0.85f).SetEase(Ease.InOutBack).SetDelay(0.35f);
		travelKey.DOLocalRotate(new Vector3(0, 0, -80f), 0.8f).SetEase(Ease.InOutBack).SetDelay(0.4f);
		endingKey.DOLocalRotate(new Vector3(0, 0, -71f), 0.7f).SetEase(Ease.InOutBack).SetDelay(0.5f);
		heart.DOLocalRotate(new Vector3(0, 0, -136f), 0.6f).SetEase(Ease.InOutBack).SetDelay(0.5f);

		yield return new WaitForSeconds(1.9f);

		keyRingCont.DOMoveY(-0.3f, 2.4f).SetEase(Ease.InOutQuad);

		yield return new WaitForSeconds(0.8f);

		R.get.sound.Get("Chalice", 1).Play();

		keyRingCont.DORotate(new Vector3(-15.7f, -36.4f, 39f), 1.6f).SetEase(Ease.InOutQuad);

		baseKey.DOLocalRotate(new Vector3(0, 0, -126f), 0.6f).SetEase(Ease.OutQuad).SetDelay(1f);
		chillKey.DOLocalRotate(new Vector3(0, 0, -95.3f), 0.7f).SetEase(Ease.OutQuad).SetDelay(0.9f);
		secretKey.DOLocalRotate(new Vector3(0, 0, -64.7f), 0.75f).SetEase(Ease.OutQuad).SetDelay(0.8f);
		kaleiKey.DOLocalRotate(new Vector3(0, 0, -31.8f), 0.8f).SetEase(Ease.OutQuad).SetDelay(0.7f);
		astrolabeKey.DOLocalRotate(new Vector3(0, 0, 5.3f), 0.9f).SetEase(Ease.OutQuad).SetDelay(0.5f);
		travelKey.DOLocalRotate(new Vector3(0, 0, 38.4f), 1f).SetEase(Ease.OutQuad).SetDelay(0.3f);
		endingKey.DOLocalRotate(new Vector3(0, 0, 75.1f), 1.1f).SetEase(Ease.OutQuad).SetDelay(0.1f);
		heart.DOLocalRotate(new Vector3(0, 0, -176.7f), 0.7f).SetEase(Ease.OutQuad).SetDelay(0.05f);

		yield return new WaitForSeconds(3f);

		R.get.sound.Get("Mantelclock", 3).Play();

		R.get.eventManager.FadeColorBackgroundSlow();

		keyRingCont.Find("KeyRing").GetComponent<MeshRenderer>().enabled = false;

		baseKey.DOLocalMove(new Vector3(-20.8f, 15.1f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.4f);
		chillKey.DOLocalMove(new Vector3(-26.7f, 2.5f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.35f);
		secretKey.DOLocalMove(new Vector3(-23.9f, -11.2f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.3f);
		kaleiKey.DOLocalMove(new Vector3(-13.3f, -21.5f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.25f);
		astrolabeKey.DOLocalMove(new Vector3(2.19f, -23.6f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.2f);
		travelKey.DOLocalMove(new Vector3(16f, -20.2f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.15f);
		endingKey.DOLocalMove(new Vector3(22.6f, -5.97f, 0), 0.9f).SetEase(Ease.InQuart).SetDelay(0.1f);
		heart.DOMoveY(-9.5f, 0.65f).SetEase(Ease.InQuart).SetDelay(1.7f);

		heart.DOLocalRotate(new Vector3(-10.35f, -8.7f, 164.1f), 0.55f).SetEase(Ease.InCubic).SetDelay(1.8f);

		yield return new WaitForSeconds(2.5f);

		R.get.sound.focusObject.Play();

		// The chest returns to the saved rotation, to local origin rather than a saved position,
		// and to scale 1.
		transform.DORotate(saveRot, 0.6f).SetEase(Ease.InOutCubic);

		transform.DOLocalMove(Vector3.zero, 0.6f).SetEase(Ease.InOutCubic);
		transform.DOScale(1f, 0.6f).SetEase(Ease.InOutCubic);

		yield return new WaitForSeconds(0.65f);

		R.get.objHolder.AllowRotation();

		hasBeenClicked = false;
	}

	/// <summary>
	/// Public entry point guarded like a click, so it cannot start while another chest animation
	/// runs.
	/// </summary>
	public void ShortcutUpdate()
	{
		if (!hasBeenClicked)
		{
			hasBeenClicked = true;
			StartCoroutine(SwitchShortcutUpdate());
		}
	}

	/// <summary>
	/// Same guard, leading to the computer transition.
	/// </summary>
	public void ShortcutComputer()
	{
		if (!hasBeenClicked)
		{
			hasBeenClicked = true;
			StartCoroutine(GoToComputer());
		}
	}

	protected override void MouseEnter()
	{
		R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}

	/// <summary>
	/// Freezes rotation, disables the collider so the chest cannot be clicked, and drops the chest
	/// to world Y -17 with a tilt. Only Reset turns the collider back on.
	/// </summary>
	public void Fall()
	{
		R.get.objHolder.FreezeRotation();
		col.enabled = false;
		transform.DOMoveY(-17f, 0.7f).SetEase(Ease.InCubic).SetDelay(0.15f);
		transform.DORotate(new Vector3(23f, 143f, -35f), 0.45f).SetEase(Ease.InQuad).SetDelay(0.15f);

		R.get.eventManager.ChestFall();
	}

	/// <summary>
	/// Rechecks the computer button after settings close, using the same condition as OnStart.
	/// </summary>
	public override void EndSettings()
	{
		base.EndSettings();

		if (!R.get.mobile && R.get.itch && R.get.saveManager.listKeyChest["Ending"] == 2)
		{
			showButtonComputer = StartCoroutine(ShowButtonComputer());
		}
	}
}
