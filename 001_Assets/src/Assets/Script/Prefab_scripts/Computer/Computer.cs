/*
 * A computer prop that boots its own OS on focus and swaps the computer menu for the focused view.
 * Init sets up the on/off button, OS, keys and antenna, and OnStart and OnRemove show or hide the
 * shared UI. SetFocus and QuitFocus are overridden without calling the base versions: they rotate
 * to the nearest focus angle, scale, freeze or allow controls, and fire the focus events
 * themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Computer : ObjectBase
{
    Collider mainCollider;
    AudioSource bootSFX;
    
    ComputerOS os;

    public override void Init(ObjectData _objectData) {
		base.Init(_objectData);

		listFocusAngles = new List<Vector3>();
        
        listFocusAngles.Add(new Vector3(-5f, 0f, 0f));

        mainCollider = GetComponent<Collider>();

        GetComponentInChildren<ComputerOnOffButton>().Init(this);
        os = transform.Find("computer/OS").GetComponent<ComputerOS>();
        os.Init();

        foreach (ComputerKey key in transform.GetComponentsInChildren<ComputerKey>())
        {
            key.Init();
        }

        GetComponentInChildren<ComputerAntenna>().Init();
        
    }

    protected override void OnClick() {
        base.OnClick();

        if (!onFocus)
        {
            // Whichever branch runs, the computer ends up at scale 4.5 and height -7. If it is
            // turned more than 90° away from the focus angle, the focus runs at scale 1 while
            // separate tweens scale and move it after 0.1 s.
            if(Quaternion.Angle(transform.rotation, Quaternion.Euler(listFocusAngles[0])) > 90f)
            {
                SetFocus(1f);

                transform.DOScale(4.5f, 0.4f).SetEase(Ease.InOutSine).SetDelay(0.1f);
                transform.DOMoveY(-7f, 0.4f).SetEase(Ease.InOutSine).SetDelay(0.1f);
            }
            else
            {
                SetFocus(4.5f);
                transform.DOMoveY(-7f, 0.45f).SetEase(Ease.InOutSine);
            }
            

            mainCollider.enabled = false;
            

            os.Boot();
            
            
        }
        
    }

    /// <summary>
    /// A second call while focused returns at once. Otherwise the computer menu is hidden, rotation
    /// and switching are frozen, and the pre-focus angle is stored so that QuitFocus can rotate
    /// back to it.
    /// </summary>
    public override void SetFocus(float scaleFocus = 1.4f) {
        if (onFocus) return;

        R.get.uiManager.HideComputerMenu();

        R.get.sound.focusObject.Play();

        // The start value of 999 exceeds any possible angle, so the first entry always passes the
        // test; with the single focus angle set in Init, idAngle is 0.
        float distAngle = 999;
        int idAngle = -1;
        for (int i = 0; i < listFocusAngles.Count; i++) {
            if (Vector3.Angle(transform.rotation * Vector3.right, Quaternion.Euler(listFocusAngles[i]) * Vector3.right) < distAngle) {

                distAngle = Vector3.Angle(transform.rotation.eulerAngles, listFocusAngles[i]);

                idAngle = i;
            }
            
        }

        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();

        saveAngleBeforeFocus = transform.rotation.eulerAngles;

        transform.DORotate(listFocusAngles[idAngle], 0.4f).SetEase(Ease.OutQuad);
        transform.DOScale(scaleFocus, 0.4f).SetEase(Ease.OutQuad);
        onFocus = true;

        R.get.uiManager.HideButtonMap();

        R.get.eventManager.FocusEvent();
   }

   public override void QuitFocus()
   {
        
        // The OS is stopped and its paint picker hidden before the menu and collider return.
        os.paint.picker.Hide();
        os.Stop();


        R.get.uiManager.ShowComputerMenu();      

        mainCollider.enabled = true;

        transform.DOMoveY(0f, 0.2f).SetEase(Ease.InOutSine);
        
        

        R.get.sound.unfocusObject.Play();

        // Unlike focus, no controls are allowed again here; that is left to EndFocus once the
        // rotation back finishes.
        transform.DORotate(saveAngleBeforeFocus, 0.25f).SetEase(Ease.OutQuad).OnComplete( EndFocus);
        transform.DOScale(1, 0.25f).SetEase(Ease.OutQuad);
        onFocus = false;

        R.get.eventManager.QuitFocusEvent();
   }

    public override void OnStart() {
        base.OnStart();

        R.get.objHolder.AllowRotation();
        R.get.uiManager.HideQuitAndSettings();

        R.get.uiManager.ShowComputerMenu();


    }

    public override void OnRemove()
    {
        base.OnRemove();
        R.get.eventManager.ResetMainBg();



        R.get.uiManager.ShowQuitAndSettings();

    }

    /// <summary>
    /// Snaps to a fixed pose at zero scale, then pops up with an overshooting ease.
    /// </summary>
    public void Intro()
    {
        transform.rotation = Quaternion.Euler(new Vector3(-23.2f, 20.8f, -2.6f));
        transform.localScale = Vector3.zero;

        transform.DOScale(1, 0.35f).SetEase(Ease.OutBack);
        StartCoroutine(AnimIntro());
    }

    IEnumerator AnimIntro() 
    {
        yield return null;
    }


}
