/*
 * Drives three light meshes through a timed cycle while the object is active. Init shows only
 * light3, OnStart starts the blink coroutine, and OnRemove stops it and ends the chill-night
 * event.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;


public class Signallight : ObjectBase {


	MeshRenderer light1;
	MeshRenderer light2;
	MeshRenderer light3;


	#region init



	public override void Init(ObjectData _objectData) {
		base.Init(_objectData);
		light1 = transform.Find("light1").GetComponent<MeshRenderer>();
		light2 = transform.Find("light2").GetComponent<MeshRenderer>();
		light3 = transform.Find("light3").GetComponent<MeshRenderer>();

		light1.enabled = false;
		light2.enabled = false;
		light3.enabled = true;
	}

	public override void OnRemove() {
		base.OnRemove();
		StopAllCoroutines();
		R.get.eventManager.QuitChillNight();
	}
	public override void OnStart() {
		base.OnStart();
		StartCoroutine("blink");
	}



	/// <summary>
	/// Each phase lasts 18 waits of 0.7 s, or 12.6 s: 17 counted ticks plus the switching tick.
	/// </summary>
	IEnumerator blink() {
		float nbBlink = 0;
		float nbBlinksBeforeSwitch = 17;
		float timeBtwnBlink = 0.7f;
		bool red = true;
		light3.enabled = false;
		light1.enabled = true;
		light2.enabled = false;
		while(true){
			if(nbBlink < nbBlinksBeforeSwitch){
				// In the red phase light1 and light2 swap every tick; in the other phase the
				// counter still runs while only light3 stays lit.
				if(red){
					light1.enabled = !light1.enabled;
					light2.enabled = !light1.enabled;
				}
					nbBlink++;
					yield return new WaitForSeconds(timeBtwnBlink);
				}else{
					nbBlink = 0;
					red = !red;
					if(red){
						light3.enabled = false;
						light1.enabled = true;
						light2.enabled = false;
					}else{
						light3.enabled = true;
						light1.enabled = false;
						light2.enabled = false;
					}
					yield return new WaitForSeconds(timeBtwnBlink);
				}
			}
		}
	#endregion



	}
