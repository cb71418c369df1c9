/*
 * Runs a set of nested dolls through a state machine driven by clicks. In states 0 to 3, each
 * click tweens the next doll's top and bottom halves apart. State 4 starts the key animation, and
 * states 5 to 8 close the dolls again in reverse order. Init caches the child transforms and the
 * five sounds, and OnStart and OnRemove both call Reset, which snaps the halves shut and returns
 * to state 0. The key chain AnimKey1, AnimKey2, EndAnimKey freezes the object holder's switching
 * and rotation while it runs, and ends in state 5 with the key hidden. Tween offsets differ
 * between the mobile and desktop layouts.
 */
using DG.Tweening;
using UnityEngine;

public class Doll : ObjectBase
{
	#region Fields
	/// <summary>
	/// No switch case matches the value 99, which is set while the key animates, so clicks do
	/// nothing until EndAnimKey moves the state to 5.
	/// </summary>
	private int state;
	private Transform doll1Top;
	private Transform doll1Bottom;
	private Transform doll2Top;
	private Transform doll2Bottom;
	private Transform doll3Top;
	private Transform doll3Bottom;
	private Transform doll4Top;
	private Transform doll4Bottom;
	private Transform key;
	
	private AudioSource interactionClip1;
	private AudioSource interactionClip2;
	private AudioSource interactionClip3;
	private AudioSource interactionClip4;
	private AudioSource interactionClip5;

	/// <summary>
	/// Decides where opening doll 4 leads: state 4 (take the key) while true, state 5 (start
	/// closing) once false. Only Init sets it back to true, and Reset leaves it unchanged.
	/// </summary>
	private bool hasKey;
	// 0 = closed 
	// 1 = doll1 open 
	// 2 = doll2 open 
	// 3 = doll3 open 
	// 4 = doll4 open
	// 5 = doll4 open no key
	// 6 = doll4 close
	// 7 = doll3 close
	// 8 = doll2 close
	// 99 = moving
	#endregion
	#region Init
	
	public override void Init(ObjectData _objectData)
	{
		base.Init(_objectData);

		doll1Top = transform.Find("doll_1_top");
		doll1Bottom = transform.Find("doll_1_bottom");

		doll2Top = transform.Find("doll_2_top");
		doll2Bottom = transform.Find("doll_2_bottom");

		doll3Top = transform.Find("doll_3_top");
		doll3Bottom = transform.Find("doll_3_bottom");

		doll4Top = transform.Find("doll_4_top");
		doll4Bottom = transform.Find("doll_4_bottom");

		key = transform.Find("doll_key");
		state = 0;
		
		// Sound indices 3 to 6 go with dolls 1 to 4, and each is reused when that doll closes.
		// Index 7 plays only when the key is taken.
		interactionClip1 = R.get.sound.Get(name, 3);
		interactionClip2 = R.get.sound.Get(name, 4);
		interactionClip3 = R.get.sound.Get(name, 5);
		interactionClip4 = R.get.sound.Get(name, 6);
		interactionClip5 = R.get.sound.Get(name, 7);
		hasKey = true;
		
		// The desktop layout moves the key to local y 0.28. On mobile the key keeps its authored
		// height.
		if(!R.get.mobile)
		{
			key.localPosition = new Vector3(key.localPosition.x,0.28f,key.localPosition.z);		
		}
		
	}
	#endregion
	#region Events
	
	protected override void OnClick()
	{
		base.OnClick();
		// Every doll tween carries the id "tweenDoll", so DOTween can address all of them
		// together. Opening tweens last 0.27s and closing tweens 0.2s.
		switch (state)
		{	
			case 0:
				if (R.get.mobile)
				{
					doll1Top.DOLocalMoveY(-2.2f,0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll1Bottom.DOLocalMoveY(1.6f,0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				} else
				{
					doll1Top.DOLocalMoveY(-1.6f,0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll1Bottom.DOLocalMoveY(2.2f,0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				}
				state = 1;
				interactionClip1.Play();
				// Opening the first doll turns link 1 off. It comes back on only when case 8
				// closes doll 1 or Reset runs.
				listLinks[1].Deactivate();
				break;
			case 1:
				if (R.get.mobile)
				{
					doll2Top.DOLocalMoveY(-1.8f,0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll2Bottom.DOLocalMoveY(1.3f,0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				} else
				{
					doll2Top.DOLocalMoveY(-1.2f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll2Bottom.DOLocalMoveY(1.8f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				}
				state = 2;
				interactionClip2.Play();
				break;
			case 2:
				if (R.get.mobile)
				{
					doll3Top.DOLocalMoveY(-1.4f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll3Bottom.DOLocalMoveY(1f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				} else
				{
					doll3Top.DOLocalMoveY(-0.8f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll3Bottom.DOLocalMoveY(1.4f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				}
				state = 3;
				interactionClip3.Play();
				break;
			case 3:
				if (R.get.mobile)
				{
					doll4Top.DOLocalMoveY(-1f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll4Bottom.DOLocalMoveY(0.7f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				} else
				{
					doll4Top.DOLocalMoveY(-0.4f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll4Bottom.DOLocalMoveY(1f, 0.27f).SetEase(Ease.OutSine).SetId("tweenDoll");
				}
				// Example: on the first pass hasKey is true, so the state becomes 4 and the next
				// click takes the key. After EndAnimKey, the same click goes from 3 straight to 5
				// and closing begins.
				if (hasKey)
				{
					state = 4;
				}
				else
				{
					state = 5;
				}

				interactionClip4.Play();
				break;
			case 4:
				// The state is set to 99 before the animation starts, so clicks during the 0.45s
				// turn and the key flight fall through the switch.
				state = 99;
				AnimKey1();
				interactionClip5.Play();

				// The secret is raised to 1 only from 0, so a higher stored value is never
				// lowered.
				if (R.get.saveManager.listSecrets["Box"] == 0)
				{
					R.get.saveManager.listSecrets["Box"] = 1;
				}
				break;
			case 5:
				if (R.get.mobile)
				{
					// Closing heights match Reset: 0 on mobile, and 0.25 for dolls 3 and 4 or 0.22
					// for doll 2 on desktop. Doll 1 closes to 0 on both layouts.
					doll4Top.DOLocalMoveY(0, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll4Bottom.DOLocalMoveY(0, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				} else
				{
					doll4Top.DOLocalMoveY(0.25f, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
					doll4Bottom.DOLocalMoveY(0.25f, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				}
				state = 6;
				interactionClip4.Play();
				break;
			case 6:
				doll3Top.DOLocalMoveY(R.get.mobile ? 0 : 0.25f, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				doll3Bottom.DOLocalMoveY(R.get.mobile ? 0 : 0.25f, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				state = 7;
				interactionClip3.Play();
				break;
			case 7:
				doll2Top.DOLocalMoveY(R.get.mobile ? 0 : 0.22f, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				doll2Bottom.DOLocalMoveY(R.get.mobile ? 0 : 0.22f, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				state = 8;
				interactionClip2.Play();
				break;
			case 8:
				doll1Top.DOLocalMoveY(0, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				doll1Bottom.DOLocalMoveY(0, 0.2f).SetEase(Ease.OutSine).SetId("tweenDoll");
				state = 0;
				interactionClip1.Play();
				listLinks[1].Activate();
				break;
		}
	}

	private void AnimKey1()
	{
		// Both freezes are lifted only in EndAnimKey, at the end of the chain. The 0.45s turn of
		// the whole doll to z -176 (-135-41) triggers AnimKey2 when it finishes.
		R.get.objHolder.FreezeSwitch();
		R.get.objHolder.FreezeRotation();
		transform.DORotate(new Vector3(-7,-91,(-135-41)),0.45f).SetEase(Ease.OutSine).OnComplete(AnimKey2);
	}

	private void AnimKey2()
	{
		key.DOLocalRotate(new Vector3(-24,147,39),0.7f).SetEase(Ease.OutSine);
		key.DOLocalMove(new Vector3(5.64f, -1.8f, 0.27f),1f).SetEase(Ease.OutQuart);

		// Timeline: the first move runs from 0s to 1s, and this one runs from 0.95s to 1.4s,
		// lifting the key to y 10 and then calling EndAnimKey. Scale grows to 6 between 0.1s and
		// 0.8s, then to 7.5 between 0.95s and 1.25s.
		key.DOLocalMove(new Vector3(5.64f, 10, 0.27f),0.45f).SetEase(Ease.InQuart).SetDelay(0.95f).OnComplete(EndAnimKey);
		key.DOScale(6, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.1f);
		key.DOScale(7.5f, 0.3f).SetEase(Ease.InSine).SetDelay(0.95f);
	}

	/// <summary>
	/// Restores the switching and rotation frozen in AnimKey1 and hides the key for good. Setting
	/// state 5 makes the next click close doll 4.
	/// </summary>
	private void EndAnimKey()
	{
		R.get.objHolder.AllowSwitch();
		R.get.objHolder.AllowRotation();

		key.gameObject.SetActive(false);
		hasKey = false;
		state = 5;
	}
	
	#endregion
	#region In&Out
	public override void InitFromShortcut()
	{
		(R.get.pool.listObjects[R.get.getID["Lamp"]] as Lamp).LitSecretLamp();
		(R.get.pool.listObjects[R.get.getID["Bulb"]] as Bulb).LitSecretBulb();

	}

	/// <summary>
	/// Sets positions directly, without tweens, to the same closed heights the closing cases
	/// target. The key, hasKey and any running tweens are left untouched.
	/// </summary>
	private void Reset()
	{
		doll1Top.transform.localPosition = Vector3.zero;
		doll1Bottom.transform.localPosition = Vector3.zero;
		
		if (R.get.mobile)
		{
			doll2Top.transform.localPosition = Vector3.zero;
			doll2Bottom.transform.localPosition = Vector3.zero;
			doll3Top.transform.localPosition = Vector3.zero;
			doll3Bottom.transform.localPosition = Vector3.zero;
			doll4Top.transform.localPosition = Vector3.zero;
			doll4Bottom.transform.localPosition = Vector3.zero;
		} else
		{	doll2Top.localPosition = new Vector3(0f,0.22f,0f);
			doll2Bottom.localPosition = new Vector3(0f,0.22f,0f);
			doll3Top.localPosition = new Vector3(0f,0.25f,0f);
			doll3Bottom.localPosition = new Vector3(0f,0.25f,0f);
			doll4Top.localPosition = new Vector3(0f,0.25f,0f);
			doll4Bottom.localPosition = new Vector3(0f,0.25f,0f);
		}

		state = 0;
		listLinks[1].Activate();
	}
	
	public override void OnStart()
	{
		base.OnStart();
		Reset();
	}

	public override void OnRemove()
	{
		base.OnRemove();
		Reset();
	}
	#endregion
	#region Cursor
	protected override void MouseEnter()
	{
		R.get.SetCursorClick();
	}

	protected override void MouseExit()
	{
		R.get.SetCursorNormal();
	}
	#endregion
}
