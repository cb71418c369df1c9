/*
 * Clicking the tray while unfocused requests focus and turns off its sphere collider until
 * QuitFocus. The three TrayRing children are initialized with their index and this tray, and
 * CheckForCode and PlaySoundMove are public entry points not called within this file. When the
 * ring signs read 3, 3, 4 and the three saved secrets all equal 99, CheckForCode locks focus and
 * ring clicks. It then starts a chain of tweens: blood fills, the eye appears and opens, and a
 * tray scale-up whose completion unlocks focus and opens an external web page. OnRemove returns
 * the eye to its hidden, closed pose.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FancyTray : ObjectBase
{

    private bool eyeOpen;
    private bool eyeAnimFinished;


    Transform eye;
    Transform eyeLid1;
    Transform eyeLid2;
    Material eyeIris;
    Material blood;

    List<MeshRenderer> eyemeshes = new List<MeshRenderer>();

    /// <summary>
    /// x is the iris start value and y the value it swings to before settling at 0.
    /// </summary>
    Vector2 irisAnimRange = new Vector2(0.22f, -0.15f);

    AudioSource interactionClip;

    TrayRing ring0;
    TrayRing ring1;
    TrayRing ring2;
    Collider coll;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        eyeOpen = false;

        interactionClip = R.get.sound.Get(name, 3);

        eye = transform.Find("plateEye");
        eyeLid1 = eye.Find("plateEyelid1");
        eyeLid2 = eye.Find("plateEyelid2");
        // sharedMaterial is used, so these values change the material asset itself and affect
        // every renderer that shares it.
        eyeIris = eye.Find("plateEyeInside").GetComponent<MeshRenderer>().sharedMaterial;
        blood = transform.Find("blood").GetComponent<MeshRenderer>().sharedMaterial;

        eyeIris.SetFloat("_progression", irisAnimRange[0]);
        blood.SetFloat("_progression", 0);

        // Only direct children of the eye with a MeshRenderer are collected; they stay hidden
        // until the eye opens.
        for (int i = 0; i < eye.childCount; i++)
        {
            if (eye.GetChild(i).GetComponent<MeshRenderer>())
            {
                eyemeshes.Add(eye.GetChild(i).GetComponent<MeshRenderer>());
                eye.GetChild(i).GetComponent<MeshRenderer>().enabled = false;
            }

        }

        ring0 = transform.Find("NEW W 3 RINGS/plateRing0").GetComponent<TrayRing>();
        ring1 = transform.Find("NEW W 3 RINGS/plateRing1").GetComponent<TrayRing>();
        ring2 = transform.Find("NEW W 3 RINGS/plateRing2").GetComponent<TrayRing>();

        ring0.Init(0, this);
        ring1.Init(1, this);
        ring2.Init(2, this);

        listFocusAngles = new List<Vector3>();
        // Replaces the focus angle list with a single angle for this tray.
        listFocusAngles.Add(new Vector3(-11.5f, 172.5f, -93.5f));

        coll = transform.GetComponent<SphereCollider>();

    }

    protected override void OnClick()
    {
        base.OnClick();

        if (!onFocus)
        {
            SetFocus(2);
            // The collider stays off while the tray is focused and is turned back on in QuitFocus.
            coll.enabled = false;
        }
    }

    public void PlaySoundMove()
    {
        if (interactionClip != null)
        {
            interactionClip.Play();
        }
    }

    public void CheckForCode()
    {
        // The ring checks come first, so the saved secrets are read only when the rings already
        // match.
        if(ring0.idSign == 3 && ring1.idSign == 3 && ring2.idSign == 4 && R.get.saveManager.listSecrets["Ball"] == 99 && R.get.saveManager.listSecrets["Skull"] == 99 && R.get.saveManager.listSecrets["Summon"]==99)
        {
            R.get.objHolder.FreezeFocus();
            ring0.okClick = false;
            ring1.okClick = false;
            ring2.okClick = false;

            // eyeOpen stops a repeated match from restarting the reveal.
            if (!eyeOpen)
            {
                eyeOpen = true;
                bloodFillAnim();
                // Counting from the match: blood fills from 0 to 3 s, the eye appears at 2 s, the
                // tray rotates from 4 to 6 s and scales to 81 from 4 to 7 s, when EyeOpenFinal
                // runs.
                transform.DOScale(81, 3).SetEase(Ease.InQuart).SetDelay(4).OnComplete(EyeOpenFinal);
                transform.DORotate(new Vector3(0, 180, -171), 2).SetEase(Ease.InOutQuad).SetDelay(4);
            }
        }
    }

    void bloodFillAnim()
    {
        blood.SetFloat("_progression", 0);
        blood.DOFloat(1, "_progression", 3).SetEase(Ease.InOutQuad);

        DOVirtual.DelayedCall(2, EyeOpenAnim);
    }

    void EyeOpenAnim()
    {
        R.get.objHolder.FreezeFocus();

        for (int i = 0; i < eyemeshes.Count; i++)
        {
            eyemeshes[i].enabled = true;
        }

        // The eye turns over in 1.3 s, so the lids and iris start about 3.3 s after the match.
        eye.DOLocalRotate(Vector3.right * 180 + Vector3.forward * 10, 1.3f).SetEase(Ease.InOutQuint).OnComplete(EyeOpenStep2);

        

    }

    void EyeOpenStep2()
    {
        eyeIris.SetFloat("_progression", irisAnimRange[0]);

        eyeLid1.DOLocalRotate(new Vector3(36, 180, 180), 0.7f).SetEase(Ease.InOutCubic);
        eyeLid2.DOLocalRotate(new Vector3(-36, 180, 0), 0.7f).SetEase(Ease.InOutCubic);

        // The iris moves from 0.22 to -0.15 between 0.3 and 0.6 s into this step, then
        // EyeOpenStep3 eases it to 0 over 0.7 s.
        eyeIris.DOFloat(irisAnimRange[1], "_progression", 0.3f).SetDelay(0.3f).SetEase(Ease.OutQuad).OnComplete(EyeOpenStep3);
    }

    void EyeOpenStep3()
    {
        eyeIris.DOFloat(0, "_progression", 0.7f).SetEase(Ease.InOutCubic);
    }

    void EyeOpenFinal()
    {
        eyeAnimFinished = true;
        R.get.objHolder.AllowFocus();

        // Once the tray has finished scaling, focus is unlocked and an external web page is opened
        // through Application.OpenURL.
        Application.OpenURL("http://trayreveal.example/spookyreveal");
    }

    /// <summary>
    /// Clearing eyeOpen here is what lets a later match play the reveal again.
    /// </summary>
    void Reset()
    {
        for (int i = 0; i < eyemeshes.Count; i++)
        {
            eyemeshes[i].enabled = false;
        }

        eye.localRotation = Quaternion.identity;
        eyeLid1.localEulerAngles = new Vector3(0, 180, 180);
        eyeLid2.localEulerAngles = new Vector3(0, 180, 0);

        eyeAnimFinished = false;
        eyeOpen = false;
    }



    public override void OnStart()
    {
        base.OnStart();
    }
    public override void OnRemove()
    {
        base.OnRemove();
        Reset();
    }

    public override void QuitFocus()
    {
        base.QuitFocus();
        coll.enabled = true;
    }

    protected override void MouseEnter()
    {
        // The focus cursor shows before focus, and the click cursor once the tray is focused.
        if (!onFocus)
        {
            R.get.SetCursorFocus();
        }
        else
        {
            R.get.SetCursorClick();
        }
    }
    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
