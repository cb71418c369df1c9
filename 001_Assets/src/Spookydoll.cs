/*
 * Sticks a knife into a doll on each click and throws the knives off when the object is switched
 * away. OnClick clones a hidden knife template, flies it toward a centre point and records it;
 * ExploKnife hands every recorded knife to physics and empties the list. With potion 3 active and
 * no dagger held, the first knife after OnStart is marked, and on the explosion it is animated
 * instead and sets hasDagger.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Spookydoll : ObjectBase {

	private Transform knifeObject;
	private Transform centerKnife;

	List<KnifeDoll> listKnifes;

	int tempDebugPalette;

	List<AudioSource> interactionClips;

	List<Rigidbody> joints = new List<Rigidbody>();

	public override void Init (ObjectData _objectData) {
		base.Init(_objectData);

		interactionClips = new List<AudioSource>();
		interactionClips.Add(R.get.sound.Get(name,3));
		interactionClips.Add(R.get.sound.Get(name,4));
		interactionClips.Add(R.get.sound.Get(name,5));
		interactionClips.Add(R.get.sound.Get(name,6));

		knifeObject = transform.Find("KnifeCont");
		knifeObject.gameObject.SetActive(false);
		centerKnife = transform.Find("CenterKnife");

		listKnifes = new List<KnifeDoll>();

		// Rigidbodies of creepyDoll's direct children, which GoMap and EndMap freeze and release.
		for(int i = 0; i < transform.Find("creepyDoll").childCount; i++) joints.Add(transform.Find("creepyDoll").GetChild(i).GetComponent<Rigidbody>());
		
	}

	bool hasSpawnedFirstDagger;

	public override void OnStart (){
		base.OnStart();

		hasSpawnedFirstDagger = false;
	
	}

	public override void OnRemove (){
		base.OnRemove();
	}

	public override void OnRemoveBeforeSwitch (){
		base.OnRemoveBeforeSwitch();

		if(!R.get.goHomePressed) ExploKnife();
	}

	public override void GoMap (){
		base.GoMap();

		foreach(Rigidbody rig in joints) {
			rig.isKinematic = true;
		}

	}

	public override void EndMap (){
		base.EndMap();
		foreach(Rigidbody rig in joints) {
			rig.isKinematic = false;
		}
	}

	int randSound;

	protected override void OnClick (){
		base.OnClick();

		KnifeDoll knife = GameObject.Instantiate(knifeObject.gameObject).GetComponent<KnifeDoll>();
		knife.Init(false);

		knife.transform.parent = this.transform;

		knife.transform.localRotation = Quaternion.identity;

		// Random direction at radius 0.45 to 0.8, placing knives in a ring around the centre.
		Vector2 circleRand = UnityEngine.Random.insideUnitCircle.normalized;
		Vector2 circle = circleRand * UnityEngine.Random.Range(0.45f,0.8f);

		if(R.get.eventManager.activePotion == 3 && !R.get.eventManager.hasDagger && !hasSpawnedFirstDagger) {
			knife.isFirstDagger = true;
			hasSpawnedFirstDagger = true;
		}

		float z = centerKnife.localPosition.z + UnityEngine.Random.Range(-0.5f,0.23f);
		Vector3 pos = new Vector3(circle.x,circle.y,z);

		knife.transform.localPosition = pos;

		knife.transform.LookAt(centerKnife.position);
		knife.gameObject.SetActive(true);
		// Backing the knife 8 units along its aim and tweening it to pos makes it fly in within
		// 0.3 s.
		knife.transform.Translate(Vector3.forward * (-8f),Space.Self);
		knife.inside.localScale = Vector3.zero;
		knife.transform.DOLocalMove(pos, 0.3f).SetEase(Ease.OutQuint);
		knife.inside.DOScale(1f, 0.05f).SetEase(Ease.OutQuad);

		listKnifes.Add(knife);

		// Picks one of four clips, never the previous one; randSound starts at 0, so the first
		// click never plays clip 0.
		int sounds = UnityEngine.Random.Range(0,4);
		while(sounds == randSound) sounds = UnityEngine.Random.Range(0,4);

		interactionClips[sounds].Play();
		randSound = sounds;

	}

	void ExploKnife() {
		for(int i = 0; i < listKnifes.Count; i++) {
			listKnifes[i].transform.parent = null;
			listKnifes[i].rig.isKinematic = false;

			listKnifes[i].rig.AddExplosionForce(400f + UnityEngine.Random.Range(0f,150f),new Vector3(0f,0f,0f),20f,0.1f + UnityEngine.Random.Range(0f,1.2f));
			listKnifes[i].rig.AddTorque(new Vector3(100f + UnityEngine.Random.Range(-40f,40f),30f + UnityEngine.Random.Range(-10f,30f),35f));

			listKnifes[i].col.enabled = false;

			if(listKnifes[i].isFirstDagger) {
				// The first dagger goes back to kinematic so its own animation replaces the
				// explosion force.
				listKnifes[i].rig.isKinematic = true;
				listKnifes[i].AnimFirstDagger();
				R.get.eventManager.hasDagger = true;
			}
		}

		listKnifes = new List<KnifeDoll>();
	}

	
	protected override void MouseEnter (){
		
		R.get.SetCursorClick();
	}
	protected override void MouseExit (){
		
		R.get.SetCursorNormal();
	}
}
