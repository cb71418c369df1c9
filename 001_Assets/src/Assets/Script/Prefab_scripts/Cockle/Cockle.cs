/*
 * Drives a shell prop whose lid opens when focused and whose foot the player can toggle between
 * open and closed. Init caches the child parts, colliders and sounds, hides the template
 * SeasideFolk and sets the link states for a closed foot. OnStart then picks the open or closed
 * start state from the last visited object, and InitFromSave places a folk for every saved entry
 * equal to 2. Opening the foot runs AnimateFootOpen, which spawns one folk for each saved entry
 * equal to 1; CheckForConcert activates the pearl once every entry is 2. StartConcert and
 * StopConcert start and end dancing tweens tagged "concert", and the openFlap and flapLocked flags
 * are shared by all of these paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cockle : ObjectBase
{
    /// <summary>
    /// The lid is rotated open on focus and returned to baseLidRotation on quit or after the
    /// start-up wobble.
    /// </summary>
    Transform lid;
    Transform footPull;
    SkinnedMeshRenderer foot;

    Collider footCollider;
    Collider footPullCollider;

    AudioSource interactionClip1;
    AudioSource interactionClip2;
    AudioSource interactionClip3;

    CocklePearl pearl;

    /// <summary>
    /// True while the foot is out. It decides which pair of listLinks is active, and whether a
    /// focus click grows the pull handle or enables the foot collider.
    /// </summary>
    bool openFlap;
    /// <summary>
    /// Set by SpawnFolk and cleared only by CheckForConcert; while it is true, ToggleFoot ignores
    /// calls.
    /// </summary>
    bool flapLocked;
    Quaternion baseLidRotation;

    public Transform[] spectators;
    public Transform[] instruments;
    /// <summary>
    /// Read from the first instrument in Init, so the array must not be empty. StartConcert resets
    /// every instrument to this uniform scale before pulsing it, so all instruments end up at this
    /// one size.
    /// </summary>
    float instrumentScale;

    /// <summary>
    /// Filled with the children of finalPos in child order. Index i pairs with saveCockle index i
    /// in SetupFromSave, so finalPos needs at least as many children as saveCockle has entries.
    /// </summary>
    public List<Transform> referenceFolkPos;
    SeasideFolk folk;

    int testSpawn;

    AudioSource loopOpen;
    AudioSource concertoClip;
    AudioSource focusClip;
    AudioSource openClip;
    AudioSource closeClip;
    AudioSource folkClip;
    AudioSource pearlClip;


    public override void Init(ObjectData _objectData) {
		base.Init(_objectData);

        // These paths are fixed; if a child is renamed, Find returns null and the lines that
        // follow throw.
        lid = transform.Find("cocklePartUp");
        footPull = transform.Find("cocklePartDown/cockleR/cockle foot animation/cockle_foot_pull");
        foot = transform.Find("cocklePartDown/cockleR/cockle foot animation/cockle_foot_animated").GetComponent<SkinnedMeshRenderer>();
        footPullCollider = footPull.GetComponent<Collider>();
        footCollider = foot.GetComponent<Collider>();

        baseLidRotation = lid.localRotation;

        // A weight of 100 on blend shape 0 is the closed foot pose and 0 is the open pose, as
        // AnimateFootOpen and AnimateFootClose show.
        foot.SetBlendShapeWeight(0, 100f);

        // The pull handle stays hidden at zero scale until OnClick grows it while the foot is
        // closed.
        footPull.localScale = Vector3.zero;
		foot.GetComponent<Collider>().enabled = false;

        listFocusAngles = new List<Vector3>();
		listFocusAngles.Add(new Vector3(-45f, 37f, -19f));

        // The template folk is hidden but kept: SpawnFolk clones it at its own position, and
        // SetupFromSave clones it at the final positions.
        folk = transform.Find("SeasideFolk").GetComponent<SeasideFolk>();
        folk.Init();
        folk.HideInstant();

        pearl = transform.GetComponentInChildren<CocklePearl>();
        pearl.Init(this);

        Transform finalPos = transform.Find("cocklePartDown/cockleR/finalPos");

        referenceFolkPos = new List<Transform>();
        for (int i = 0; i < finalPos.childCount; i++)
        {
            referenceFolkPos.Add(finalPos.GetChild(i).transform);
        }

        instrumentScale = instruments[0].localScale.x;

        // Links 2 and 3 are active for a closed foot and links 0 and 1 for an open one; this
        // pattern repeats in every state change below.
        listLinks[0].Deactivate();
        listLinks[1].Deactivate();
        listLinks[2].Activate();
        listLinks[3].Activate();

        // Sounds 3 to 9 are fetched by object name. loopOpen loops and replaces currentLoop while
        // the object is focused.
        loopOpen = R.get.sound.Get(name, 3);
        loopOpen.loop = true;

        concertoClip = R.get.sound.Get(name, 4);
        focusClip = R.get.sound.Get(name, 5);
        openClip = R.get.sound.Get(name, 6);
        closeClip = R.get.sound.Get(name, 7);
        folkClip = R.get.sound.Get(name, 8);
        pearlClip = R.get.sound.Get(name, 9);
    }

    public override void InitFromSave() {
        base.InitFromSave();

        SetupFromSave();
    }

    public void SetupFromSave()
    {
        // Each entry equal to 2 gets a clone at its final position with head i, marked
        // ReadyToDance so that StartConcert and StopConcert include it. Other values are skipped
        // here.
        for(int i = 0; i < R.get.saveManager.saveCockle.Count;i++)
        {
            if(R.get.saveManager.saveCockle[i] == 2)
            {
                SeasideFolk newFolk = Instantiate(folk, referenceFolkPos[i].position, referenceFolkPos[i].rotation, folk.transform.parent).GetComponent<SeasideFolk>();

                newFolk.Init();
                newFolk.SetHead(i);
                newFolk.SetEyes(0);
                newFolk.SetMouth(2);
                newFolk.refCockle = this;
                newFolk.ReadyToDance = true;
            }
        }

        
    }

    public override void OnStart() {
        base.OnStart();

        // Arriving from Radiolaria starts with the foot open (weight 0); HideFootOnStart then
        // closes it after a pause unless the player has focused by then.
        if (R.get.map.lastVisitedObject1 == R.get.getID["Radiolaria"])
        {
            openFlap = true;

            listLinks[0].Activate();
            listLinks[1].Activate();
            listLinks[2].Deactivate();
            listLinks[3].Deactivate();

            foot.SetBlendShapeWeight(0, 0f);

            StartCoroutine(HideFootOnStart());
        }
        else
		{
			openFlap = false;

			listLinks[0].Deactivate();
			listLinks[1].Deactivate();
			listLinks[2].Activate();
			listLinks[3].Activate();

			foot.SetBlendShapeWeight(0, 100f);
		}
    }

    /// <summary>
    /// Focus, menu and switch are frozen for 0.75 s. If the object is still unfocused, the foot
    /// closes and the lid wobbles to 20° and back (two yoyo loops of 0.4 s), followed by a 0.85 s
    /// wait. If it is focused, the freezes are simply released.
    /// </summary>
    IEnumerator HideFootOnStart()
    {
        R.get.objHolder.FreezeFocus();
        R.get.objHolder.FreezeGoMenu();
        R.get.objHolder.FreezeSwitch();

        yield return new WaitForSeconds(0.75f);
        if(!onFocus)
        {
            
            closeClip.Play();
            
            listLinks[0].Deactivate();
            listLinks[1].Deactivate();
            listLinks[2].Activate();
            listLinks[3].Activate();

            openFlap = false;
            footCollider.enabled = false;

            StartCoroutine(AnimateFootClose());

            if (!onFocus)
            {
                lid.DOLocalRotate(new Vector3(20, 0, 90), 0.4f).SetEase(Ease.OutExpo).SetLoops(2, LoopType.Yoyo).OnComplete(ResetLidPos).SetId("CockleTween");
            }

            // AnimateFootClose grows the pull handle under the "footScale" id; killing that tween
            // and zeroing the scale keeps the handle hidden while the object is not focused.
            DOTween.Kill("footScale");
            footPull.transform.localScale = Vector3.zero;

            yield return new WaitForSeconds(0.85f);
        }

        R.get.objHolder.AllowFocus();
        R.get.objHolder.AllowGoMenu();
        R.get.objHolder.AllowSwitch();

    }

    void ResetLidPos()
    {
        lid.localRotation = baseLidRotation;
    }

    protected override void OnClick() {
        base.OnClick();

        // Only a click on an unfocused object does anything beyond the base handling.
        if (!onFocus)
        {
            // Cancels a lid wobble or delayed call still pending from the start-up or an earlier
            // focus, so it cannot fire during this focus.
            DOTween.Kill("CockleTween");

            if(R.get.mobile)
            {
                SetFocus(1.65f);
            }
            else
            {
                SetFocus(1.7f);
            }
           
            focusClip.Play();
            
            currentLoop.Stop();
            currentLoop = loopOpen;
            currentLoop.Play();

            // A closed foot shows the pull handle once the lid has begun opening (0.5 s delay). An
            // open foot instead enables the foot collider and checks for new folk after 0.5 s.
            if (!openFlap)
            {
                footPull.DOScale(1f, 0.4f).SetDelay(0.5f);
                footPullCollider.enabled = true;
            }
            else
            {
                footCollider.enabled = true;
                DOVirtual.DelayedCall(0.5f, CheckNewFolks).SetId("CockleTween");
            }

            lid.DOLocalRotate(new Vector3(120, 0, 90), 0.7f).SetEase(Ease.OutQuart).SetDelay(0.5f);


            // The main collider is disabled while focused, so clicks reach the foot and pull
            // colliders; QuitFocus enables it again.
            GetComponent<Collider>().enabled = false;

            // If the carousel event is already on, the concert starts at once; otherwise
            // CheckForConcert runs after 0.5 s.
            if(R.get.eventManager.onCarousel)
            {
                StartConcert();
            }
            else
            {
                DOVirtual.DelayedCall(0.5f, CheckForConcert).SetId("CockleTween");
            }

            if (!R.get.mobile)
            {
                transform.DOMoveY(-1.1f, 0.2f).SetEase(Ease.OutQuad);
            }
            else
            {
                transform.DOMove(new Vector3(-0.56f, -0.7f, 0f), 0.2f).SetEase(Ease.OutQuad);
            }
        }
    }


    public override void QuitFocus()
    {
        base.QuitFocus();
       

        currentLoop.Stop();
        currentLoop = loopClip;
        currentLoop.Play();

        // Cancels any delayed CheckNewFolks or CheckForConcert that has not fired yet.
        DOTween.Kill("CockleTween");

        if (!openFlap)
        {
            footPull.DOScale(0f, 0.3f);
        }

        lid.DOLocalRotateQuaternion(baseLidRotation, 0.55f).SetEase(Ease.OutQuart);
        GetComponent<Collider>().enabled = true;
        footCollider.enabled = false;
        footPullCollider.enabled = false;

        // Leaving focus during the carousel event writes secret value 99 once, then stops the
        // concert 0.5 s later.
        if (R.get.eventManager.onCarousel) {
            if(R.get.saveManager.listSecrets["Cockle"] != 99)
            {
                R.get.saveManager.UpdateSecret("Cockle", 99);
            }

            DOVirtual.DelayedCall(0.5f, StopConcert);

        }

        if (!R.get.mobile)
        {
            transform.DOMoveY(-0.2f, 0.15f).SetEase(Ease.OutQuad);
        }
        else
        {
            transform.DOMove(Vector3.zero, 0.15f).SetEase(Ease.OutQuad);
        }


    }


    private void Update() {
        base.Update();
    }

    /// <summary>
    /// Clones the template at its own spot with head folkType, then locks the flap and freezes
    /// focus. It never unlocks either one itself; CheckForConcert clears flapLocked.
    /// </summary>
    void SpawnFolk(int folkType)
    {
        flapLocked = true;
        R.get.objHolder.FreezeFocus();

        SeasideFolk newFolk = Instantiate(folk, folk.transform.position, folk.transform.rotation, folk.transform.parent).GetComponent<SeasideFolk>();

        newFolk.Init();
        newFolk.SetHead(folkType);
        newFolk.SetEyes(0);
        newFolk.SetMouth(2);
        newFolk.refCockle = this;

        folkClip.PlayOneShot(folkClip.clip);

        newFolk.StartIntro();
    }

    /// <summary>
    /// StopAllCoroutines cancels a foot animation or AnimNewFolks still running, so the new
    /// animation starts from whatever blend weight the foot has reached.
    /// </summary>
    public void ToggleFoot() {

        if(!flapLocked)
        {
            if (openFlap)
            {
                closeClip.Play();

                listLinks[0].Deactivate();
                listLinks[1].Deactivate();
                listLinks[2].Activate();
                listLinks[3].Activate();

                openFlap = false;
                footPullCollider.enabled = true;
                footCollider.enabled = false;

                StopAllCoroutines();
                StartCoroutine(AnimateFootClose());
            }
			else
			{
				openClip.Play();

				openFlap = true;

                listLinks[0].Activate();
                listLinks[1].Activate();
                listLinks[2].Deactivate();
                listLinks[3].Deactivate();

                footPullCollider.enabled = false;
				footCollider.enabled = true;

				StopAllCoroutines();
				StartCoroutine(AnimateFootOpen());
			}
        }
    }

    IEnumerator AnimateFootOpen() {

        R.get.objHolder.FreezeFocus();

        // Starting from the current weight lets a half-finished close reverse smoothly instead of
        // jumping.
        float currentBshapeWeight = foot.GetBlendShapeWeight(0);
        float duration = 0.55f;

        // The handle stretches to 1.5 along z over 0.3 s, then shrinks to zero over 0.7 s.
        footPull.DOScaleZ(1.5f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        footPull.DOScale(0, 0.7f);

        // Progress is squared for an ease-in. Starting closed at 100, at 0.275 s t = 0.5, t² =
        // 0.25 and the weight is 75. The line after the loop sets the exact end value.
        for (float temp = Time.time; Time.time - temp < duration;) {
            foot.SetBlendShapeWeight(0, Mathf.Lerp(currentBshapeWeight, 0f, Mathf.Pow((Time.time - temp) / duration, 2f)));
            yield return null;
        }

        foot.SetBlendShapeWeight(0, 0);

        CheckNewFolks();

        
    }

    void CheckNewFolks()
    {
        StartCoroutine(AnimNewFolks());
    }

    /// <summary>
    /// Waits 0.5 s before and 0.75 s after each spawn, so two entries equal to 1 take 2.5 s. With
    /// none, focus is allowed again here; otherwise it stays frozen from SpawnFolk.
    /// </summary>
    IEnumerator AnimNewFolks()
    {
        bool spawned = false;
        for(int i = 0; i < R.get.saveManager.saveCockle.Count; i++)
        {
            if(R.get.saveManager.saveCockle[i] == 1)
            {
                spawned = true;
                yield return new WaitForSeconds(0.5f);
                SpawnFolk(i);
                yield return new WaitForSeconds(0.75f);
            }
        }

        if(!spawned)
        {
            R.get.objHolder.AllowFocus();
        }

        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// The pearl appears only when every entry is 2 and the carousel is off; flapLocked is cleared
    /// in either case.
    /// </summary>
    public void CheckForConcert()
    {

        if (IsEveryoneHere() && !R.get.eventManager.onCarousel)
        {
            pearl.Activate();
            pearlClip.Play();
        }

        flapLocked = false;
    }


    /// <summary>
    /// Returns true for an empty list, because no entry fails the test.
    /// </summary>
    bool IsEveryoneHere()
    {
        bool result = true;

        for (int i = 0; i < R.get.saveManager.saveCockle.Count; i++)
        {
            if(R.get.saveManager.saveCockle[i] != 2)
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// The music is stopped after 21.25 s by a delayed call tagged "concert" while the base loop
    /// fades out. Random.Range with ints excludes the upper bound, so dancers get eyes 1 or 2.
    /// </summary>
    public void StartConcert()
    {
        if(!R.get.eventManager.onCarousel)
        {
            FindObjectOfType<Carousel>().SpawnCarousel();
        }

        concertoClip.Play();
        DOVirtual.DelayedCall(21.25f, StopConcertoSound).SetId("concert");
        currentLoop.DOFade(0, 0.5f);

        foreach (SeasideFolk folk in transform.GetComponentsInChildren<SeasideFolk>())
        {
            if (folk.ReadyToDance)
            {
                folk.SetEyes(Random.Range(1, 3));
                folk.SetMouth(3);
                folk.danceStart();
            }
        }


        // Each instrument is reset to the base scale, then pulses its z scale to 1.5× in an
        // endless yoyo with a random 0.5–1.5 s period.
        for (int i = 0; i < instruments.Length; i++)
        {
            instruments[i].localScale = Vector3.one * instrumentScale;
            instruments[i].DOScaleZ(instrumentScale * 1.5f, Random.Range(0.5f, 1.5f)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("concert");
        }

        for (int i = 0; i < spectators.Length; i++)
        {
            float time = Random.Range(0.5f, 1.5f);
            float sens = Random.Range(-1f, 1f);
            // The first tween is a half swing of 20·sens degrees. The looping 40·sens swing starts
            // after half the period, just after that half swing (0.48 of the period) ends. sens
            // lies in [-1, 1], so both direction and amplitude vary per spectator.
            spectators[i].DOLocalRotate(Vector3.right * 20f * sens, time * 0.48f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetId("concert");
            spectators[i].DOLocalRotate(-Vector3.right * 40f * sens, time, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(time * 0.5f).SetId("concert");

        }

    }

    public void StopConcertoSound()
    {
        concertoClip.Stop();
        currentLoop.DOFade(1, 0.3f);
    }

    void StopConcert()
    {
        currentLoop.DOFade(1, 0.5f);
        concertoClip.Stop();
        // Killing "concert" also cancels the pending StopConcertoSound call. Spectators are then
        // snapped to a fixed pose rather than back to their own start angles.
        DOTween.Kill("concert");

        for (int i = 0; i < spectators.Length; i++)
        {
            spectators[i].localEulerAngles = new Vector3(0, 180, 180);
        }

        foreach (SeasideFolk folk in transform.GetComponentsInChildren<SeasideFolk>())
        {
            if (folk.ReadyToDance)
            {
                folk.danceStop();
            }
        }
    }

    /// <summary>
    /// Mirrors AnimateFootOpen from the current weight towards 100; from 0, the weight is 25 at
    /// 0.275 s. The "footScale" id lets HideFootOnStart cancel the handle regrow. Focus is allowed
    /// again at the end.
    /// </summary>
    IEnumerator AnimateFootClose() {

        R.get.objHolder.FreezeFocus();

        float currentBshapeWeight = foot.GetBlendShapeWeight(0);
        float duration = 0.55f;

        footPull.DOScale(1f, 0.7f).SetId("footScale");


        for (float temp = Time.time; Time.time - temp < duration;) {
            foot.SetBlendShapeWeight(0, Mathf.Lerp(currentBshapeWeight, 100f, Mathf.Pow((Time.time - temp) / duration, 2f)));
            yield return null;
        }

        foot.SetBlendShapeWeight(0, 100f);

        R.get.objHolder.AllowFocus();
    }

    public override void InitFromShortcut() {
        base.InitFromShortcut();

        // A shortcut start also shows the underwater scene.
        R.get.eventManager.ShowUnderwater();
    }


}
