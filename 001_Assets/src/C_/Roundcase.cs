/*
 * Runs a clickable round case that either opens empty or tips out a load of socks, then launches
 * new socks into it on each click while focused. OnStart reads the event manager's adventure state
 * (0, 1 or 2) to choose which exits are linked, which sound loop plays and whether nine socks
 * start inside. OnClick moves through closed, opening and launching states guarded by the open and
 * okLaunch flags. QuitFocus keeps the socks flagged isIn, flings the rest away, and Update
 * destroys any sock that has fallen below y = -10.
 */
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;


public class Roundcase : ObjectBase {





	Transform lid;
	Transform lidLock;
	Transform socksCont;
	/// <summary>
	/// Hidden, inactive template socks found under the socks container; every spawned sock is an
	/// Instantiate copy of a random one of these.
	/// </summary>
	List<Rigidbody> listSocksBase;
	/// <summary>
	/// Live spawned socks, both those resting in the case and those launched or spilled; Update
	/// removes entries whose object it destroys.
	/// </summary>
	List<Sock> listSocks;

	bool open;
	/// <summary>
	/// Becomes true in SetFocus; OnClick only launches socks once it is set.
	/// </summary>
	bool okLaunch;

	/// <summary>
	/// True while socks sit in the case, which makes the next opening click tip them out instead of
	/// just opening the lid.
	/// </summary>
	bool hasSocks;
	






	AudioSource interactionClip1; //set focus
	AudioSource interactionClip2; //open lid by socks
	AudioSource interactionClip3; //sock launch
	AudioSource interactionClip4; //sock in
	AudioSource interactionClip5; //close case
	










	AudioSource loopAventure;





































	//INIT__________________________________________________________________________________________________________

	#region Init

	public override void Init(ObjectData _objectData){
		base.Init(_objectData);

		lid = transform.Find("roundcase/lid");
		lidLock = lid.Find("lock");
		socksCont = transform.Find("roundcase/socks");

		listSocksBase = new List<Rigidbody>();
		listSocks = new List<Sock>();

		// Templates are gathered from the container's children as it stands now, before any copy
		// is parented to it.
		for(int i = 0; i < socksCont.childCount; i++){
			listSocksBase.Add(socksCont.GetChild(i).GetComponent<Rigidbody>());
		}

		open = false;
		okLaunch = false;

		// Templates stay inactive and kinematic so only their Instantiate copies take part in the
		// scene.
		for(int i = 0; i < listSocksBase.Count; i++){
			listSocksBase[i].GetComponent<MeshRenderer>().enabled = false;
			listSocksBase[i].isKinematic = true;
			listSocksBase[i].gameObject.SetActive(false);
		}

		listFocusAngles = new List<Vector3>();
		listFocusAngles.Add(new Vector3(65, 6, 97));









			interactionClip1 = R.get.sound.Get(name, 3);
			interactionClip2 = R.get.sound.Get(name, 4);
			interactionClip3 = R.get.sound.Get(name, 5);
			interactionClip4 = R.get.sound.Get(name, 6);
			interactionClip5 = R.get.sound.Get(name, 7);
			loopAventure = R.get.sound.Get(name, 8);
										loopAventure.loop = true;
	}
		
	void InitSocksFromAventure(){
		// Spawns nine resting socks at random local spots: x and y within ±0.65, z from 0.4 to
		// 0.55.
		for(int i = 0; i < 9; i++){
			GameObject go = Instantiate(listSocksBase[Random.Range(0, listSocksBase.Count)].gameObject).gameObject;
			go.SetActive(true);
			Sock script = go.GetComponent<Sock>();
			script.Init();
			script.roundcase = this;
			script.transform.SetParent(socksCont);
			script.mesh.enabled = true;
			script.rig.isKinematic = true;
			script.isIn = true;
			script.transform.localPosition = new Vector3(Random.Range(-0.65f, 0.65f), Random.Range(-0.65f, 0.65f), 0.5f + Random.Range(-0.1f, 0.05f));
			script.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
			listSocks.Add(script);
			hasSocks = true;
		}
	}

	#endregion




	//INTERACTION___________________________________________________________________________________________________

	#region interaction

	protected override void OnClick(){
		base.OnClick();
		if(!open){
			// With socks inside, the menu is frozen until SetFocus re-allows it 1.8 s later, after
			// the socks have spilled.
			if(hasSocks){//open lid and empty all socks
				R.get.objHolder.FreezeGoMenu();
				EmptyCase();
			}else{
				SetFocus();
				OpenLid();
			}
			open = true;
		}else if(okLaunch){
			LaunchSock();
		}
	}

	void EmptyCase(){
		// Timeline: the case tilts over 0.4 s, the lid opens at 0.25 s, socks are freed to fall at
		// 0.35 s and focus comes at 1.8 s.
		transform.DORotate(new Vector3(-48, -60, 84), 0.4f).SetEase(Ease.InOutSine);
		DOVirtual.DelayedCall(1.8f,SetFocus);
		DOVirtual.DelayedCall(0.25f, OpenLidSocks);
		DOVirtual.DelayedCall(0.35f, ChangeParentSocks);
	}

	void ChangeParentSocks(){
		// Only socks still flagged isIn are detached to world space and handed to physics so they
		// fall out of the tilted case.
		for(int i = listSocks.Count - 1; i >= 0; i--){
			if(listSocks[i].isIn){
				listSocks[i].transform.parent = null;
				listSocks[i].rig.isKinematic = false;
			}
		}
	}

	public override void SetFocus(){
		interactionClip1.Play();
		base.SetFocus(1.25f);
		R.get.objHolder.AllowGoMenu();
		okLaunch = true;
	}









	public override void QuitFocus(){
		// Assigned before base.QuitFocus runs, so the base call sees this angle rather than the
		// one stored when focusing.
		saveAngleBeforeFocus = new Vector3(75, 11, 73);
		hasSocks = false;
		// hasSocks is recomputed from scratch: it ends true only if at least one sock is still
		// flagged isIn, and those are re-parented and frozen.
		for(int i = listSocks.Count - 1; i >= 0; i--){
			if(listSocks[i].isIn){
				listSocks[i].transform.SetParent(socksCont);
				listSocks[i].rig.isKinematic = true;
				hasSocks = true;
			}
		}
		// Delayed 0.2 s so the kept socks are already re-parented; every other sock is pushed away
		// with its collider off, so it falls until Update culls it.
		DOVirtual.DelayedCall(0.2f, PushAwaySocks);
		base.QuitFocus();
		CloseLid();
		open = false;
		interactionClip5.Play();
	}

	void PushAwaySocks(){
		for(int i = 0; i < listSocks.Count; i++){
			if(!listSocks[i].isIn){
				listSocks[i].rig.AddExplosionForce(430, new Vector3(0, 0.7f, 0), 10, 0.3f);
				listSocks[i].rig.AddTorque(new Vector3(70, 20, 35));
				listSocks[i].col.enabled = false;
			}
		}
	}

	void Update(){
		base.Update();
		// Walks backwards so RemoveAt does not skip the entry that shifts into the freed index.
		for(int i = listSocks.Count - 1; i >= 0; i--){
			if(listSocks[i].transform.position.y < -10){
				Destroy(listSocks[i].gameObject);
				listSocks.RemoveAt(i);
			}
		}
	}












	void LaunchSock(){
		GameObject go = Instantiate(listSocksBase[Random.Range(0, listSocksBase.Count)].gameObject).gameObject;
		go.SetActive(true);
		Sock script = go.GetComponent<Sock>();
		script.Init();
		script.roundcase = this;
		script.hasBeenLaunched = true;
		script.rig.velocity = Vector3.zero;
		// Spawns below and in front of the case in world space with zeroed velocity, so only the
		// force below moves it.
		script.transform.position = new Vector3(0.23f, -8.5f, -8.5f);
		script.mesh.enabled = true;
		script.rig.isKinematic = false;

		// Mostly upward force with slight forward z: at mid values (0, 1, 0.255) × 1150 it gives
		// (0, 1150, 293.25).
		Vector3 assignedForce = new Vector3(Random.Range(-0.08f, 0.08f), Random.Range(0.9f, 1.1f), Random.Range(0.23f, 0.28f)) * Random.Range(1050f, 1250f);
		script.rig.AddForce(assignedForce);
		script.rig.AddTorque(Random.rotation.eulerAngles * 0.2f);
		script.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		// Starts at 1.4 scale and, after 0.15 s, shrinks over 0.8 s to 0.85, the scale the resting
		// socks use.
		script.transform.DOScale(0.85f, 0.8f).SetEase(Ease.OutQuad).SetDelay(0.15f);
		listSocks.Add(script);
		interactionClip3.Play();
	}
















	public void PlaySoundSockIn() {
		interactionClip4.Play();
	}



















	void OpenLid(){
		lid.DOLocalRotate(new Vector3(0, -100, 0), 0.4f).SetEase(Ease.OutQuad);
		lidLock.DOLocalRotate(new Vector3(0, -45, 0), 0.25f).SetEase(Ease.OutQuad);
	}

	void OpenLidSocks(){
		interactionClip2.Play();
		lid.DOLocalRotate(new Vector3(0, -100, 0), 0.4f).SetEase(Ease.OutQuad);
		lidLock.DOLocalRotate(new Vector3(0, -45, 0), 0.25f).SetEase(Ease.OutQuad);
	}
	void CloseLid(){
		lid.DOLocalRotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InQuad);
		lidLock.DOLocalRotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.InCubic).SetDelay(0.3f);
	}

	#endregion



	//STARTS________________________________________________________________________________________________________

	#region starts


	public override void OnStart(){
		base.OnStart();
		// Resets the shared sock counter each time this object starts.
		R.get.eventManager.sockNumber = 0;
		hasSocks = false;

		// State 2 opens the adventure exit and plays the adventure loop; state 1 closes both
		// exits; both fill the case with socks. State 0 leaves it empty with only the base exit
		// open.
		if(R.get.eventManager.onAventure == 2){
			OpenExitAventure();
			CloseExitBase();
			InitSocksFromAventure();
			PlayAventureLoop();

		}else if(R.get.eventManager.onAventure == 1){
			CloseExitBase();
			CloseExitAventure();
			
			InitSocksFromAventure();

		}else if(R.get.eventManager.onAventure == 0){
			OpenExitBase();
			CloseExitAventure();
			PlayBaseLoop();
		}
	}
	public void CloseExitAventure() {
		// Link 0 is the adventure exit and link 1 the base exit.
		listLinks[0].Deactivate();
	}
	public void OpenExitAventure() {
		listLinks[0].Activate();
	}
	public void CloseExitBase() {
		listLinks[1].Deactivate();
	}
	public void OpenExitBase() {
		listLinks[1].Activate();
	}
	public void PlayAventureLoop() {
		// Stops whatever loop is playing before switching, so only one loop sounds at a time.
		currentLoop.Stop();
		currentLoop = loopAventure;
		currentLoop.Play();
	}
	public void PlayBaseLoop() {
		currentLoop.Stop();
		currentLoop = loopClip;
		currentLoop.Play();
	}



	#endregion


	//LINK___________________________________________________________________________________________________________

	#region link


	protected override void MouseEnter() {
		if(!onFocus){
			R.get.SetCursorFocus();
		}else{
			R.get.SetCursorClick();
		}
	}
	protected override void MouseExit() {
		R.get.SetCursorNormal();
	}
	#endregion




}
