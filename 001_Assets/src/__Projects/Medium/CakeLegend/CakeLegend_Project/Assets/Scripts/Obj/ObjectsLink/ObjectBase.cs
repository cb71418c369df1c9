/*
 * Per-object behaviour for each pooled object. Init builds its LinkSwitch children from ObjectData
 * and looks up its entry and loop audio by name. While enabled, Update reads ObjectHolder's
 * angleReswap and lastRotate and asks the holder to switch once a link with okSwitch faces world
 * forward closely enough. A press followed by a release counts as a click only if the pointer
 * stayed within 5 pixels and the object is not on the map. Loop audio is faded with DOTween tweens
 * tagged by id. SetFocus, QuitFocus and EndFocus tween the object to a preset pose and back while
 * freezing and then releasing the holder.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class ObjectBase : MonoBehaviour
{
    [HideInInspector]
    public List<LinkSwitch> listLinks;
    [HideInInspector]
    public int id;
    [HideInInspector]
    public string name;
    [HideInInspector]
    public string tags;

    /// <summary>
    /// False on arrival (Init, OnStart). It becomes true once the holder has turned more than 15
    /// degrees from angleReswap, and it gates switching here and snapping in ObjectHolder.
    /// </summary>
    [HideInInspector]
    public bool okReswap;
    private Vector3 mouseDownPosition;
    [HideInInspector]
    public bool okClick;
    
    private AudioSource entryClip;
    [HideInInspector]
    public AudioSource loopClip;

    [HideInInspector]
    public float baseVolumeLoop;
    [HideInInspector]
    public bool freezed;

    /// <summary>
    /// Clip that every fade method acts on; Init points it at loopClip.
    /// </summary>
    [HideInInspector]
    public AudioSource currentLoop;

    /// <summary>
    /// Candidate focus poses as Euler angles. Init seeds one zero entry, so SetFocus has at least
    /// one candidate.
    /// </summary>
    [HideInInspector]
    public List<Vector3> listFocusAngles;
    [HideInInspector]
    public Vector3 saveAngleBeforeFocus;
    [HideInInspector]
    public bool onFocus;
    [HideInInspector]
    public bool onMap;
    [HideInInspector]
    public int closestAngle;

    public virtual void Init(ObjectData _objectData)
    {
        // GESTION DES LIENS //
        id = _objectData.id;
        name = _objectData.name;
        tags = _objectData.tags;

        listLinks = new List<LinkSwitch>();
        // Each link's destination name is turned into an object id through R.get.getID, and its
        // index is passed along. Links sit at the object's origin as children, so they turn with
        // it.
        for (int i = 0; i < _objectData.listLinks.Count; i++)
        {
            LinkSwitch linkSwitch = Object.Instantiate(R.get.prefabLinkSwitch);
            linkSwitch.Init(_objectData.listLinks[i].angleSwitch, R.get.getID[_objectData.listLinks[i].dest],
                            _objectData.listLinks[i].angleDestination, i);
            linkSwitch.transform.parent = transform;
            linkSwitch.transform.localPosition = new Vector3(0, 0, 0);
            listLinks.Add(linkSwitch);
        }
        
        okReswap = false;

		// GESTION DE LA MUSIQUE //
        entryClip = R.get.sound.Get(name, 1);
        loopClip = R.get.sound.Get(name, 2);

        if (loopClip)
        {
            loopClip.loop = true;
            // baseVolumeLoop is read before the Spooky overrides below, so those overrides change
            // the current volume but not the level the fades return to.
            baseVolumeLoop = loopClip.volume;
            currentLoop = loopClip;
            loopClip.outputAudioMixerGroup = R.get.sound.loopGroup;
        }
        
        listFocusAngles = new List<Vector3> { new Vector3(0, 0, 0) };
        HideLinks();

        if (tags == "Spooky" && name != "Candelabra" && name != "Ouija")
        {
            entryClip.volume = 0.82f;
        }

        if (tags == "Spooky")
        {
            if (name == "Skull" || name == "Fancytray")
            {
                loopClip.volume = 0.8f;
            }
            else if (name == "Pot" || name == "Crystalball")
            {
                loopClip.volume = 0.9f;
            }
        }
    }

    public virtual void InitFromSave()
    {
        // OVERRIDE //
    }

    protected virtual void Update()
    {
        if (freezed)
            return;
        
        // GESTION DES LIENS //
        if (Vector3.Distance(mouseDownPosition, Input.mousePosition) > 5f)
            okClick = false;

        // Once set, okReswap stays true until OnStart, so the 15-degree check only matters before
        // the first large turn.
        if (!okReswap && Quaternion.Angle(R.get.objHolder.transform.rotation,R.get.objHolder.angleReswap) > 15)
            okReswap = true;

        if (okReswap)
        {
            for (int i = 0; i < listLinks.Count; i++)
            {
                // The tolerance is lastRotate clamped to 1..3 degrees. A holder turning 0.2
                // degrees per frame needs alignment within 1 degree, one turning 2 allows 2, and
                // fast spins cap at 3.
                if (!R.get.objHolder.noSwitch && listLinks[i].okSwitch && Vector3.Angle(listLinks[i].transform.forward, Vector3.forward) < Mathf.Max(1, Mathf.Min(3, R.get.objHolder.lastRotate)))
                {
                    iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                    R.get.objHolder.ChangeObjectFromLink(listLinks[i]);
                    // Stops the loop, since the switch has just removed and disabled this object.
                    break;
                }
            }
        }
    }

    protected virtual void OnMouseDown()
    {
        okClick = true;
        mouseDownPosition = Input.mousePosition;
    }
    protected virtual void OnMouseUp()
    {
        if (okClick && !onMap)
            OnClick();
    }

    protected virtual void OnClick()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
    }

    public void ShowHints()
    {
        for (int i = 0; i < listLinks.Count; i++)
            listLinks[i].ShowAsHint();
    }
    public void ShowLinks()
    {
        for (int i = 0; i < listLinks.Count; i++)
            listLinks[i].Show();
    }
    public void HideLinks()
    {
        for (int i = 0; i < listLinks.Count; i++)
            listLinks[i].Hide();
    }
    public void ShowHideLinks()
    {
        for (int i = 0; i < listLinks.Count; i++)
            listLinks[i].ShowHide();
    }

    public virtual void OnStart()
    {
        // APPELER QUAND LE JOUEUR ARRIVE SUR L'OBJET //
        okReswap = false;
        onMap = false;
        onFocus = false;
        R.get.saveManager.NewObject(id);

        // si le menu est ouvert on le ferme //
        if (R.get.uiManager.onEchapMenu)
            R.get.uiManager.ResetMenuEchap();
    }

    public virtual void OnRemove()
    {
        // APPELER QUAND LE JOUEUR QUITTE L'OBJET //
        onFocus = false;
        onMap = false;
    }

    public virtual void OnRemoveBeforeSwitch()
    {
       // OVERRIDE //
    }
    
    public virtual void PlayEntryClip()
    { 
        if (entryClip.clip != null)
            entryClip.Play();
    }

    /// <summary>
    /// Restarts the loop from silence and fades it up to baseVolumeLoop. Killing "fadeEnter" with
    /// completion first finishes any earlier fade-in before the new tween takes that id.
    /// </summary>
    public virtual void PlayLoopClip()
    {
        if (currentLoop.clip != null)
        {
            currentLoop.volume = 0;
            currentLoop.Play();
            DOTween.Kill("fadeEnter",true);
            currentLoop.DOFade(baseVolumeLoop, R.get.sound.lengthFade).SetEase(Ease.OutSine).SetId("fadeEnter");
        }
    }

    public void StopLoopClip()
    {
        if (currentLoop.clip != null)
        {
            DOTween.Kill("fadeClose", true);
            // StopAndResetMusic runs on completion and puts the volume back to baseVolumeLoop
            // after stopping.
            currentLoop.DOFade(0, R.get.sound.lengthFade).SetEase(Ease.InSine).OnComplete(StopAndResetMusic).SetId("fadeClose");
        }
    }

    /// <summary>
    /// Fades to 0 without stopping playback, so UnmuteClipTemp can fade the same playback back in.
    /// </summary>
    public void MuteClipTemp()
    {
        if (currentLoop.clip != null)
        {
            DOTween.Kill("fadeMute", true);
            currentLoop.DOFade(0, R.get.sound.lengthFade).SetEase(Ease.InSine).SetId("fadeMute");
        }
    }

    public void UnmuteClipTemp()
    {
        if (currentLoop.clip != null)
        {
            DOTween.Kill("fadeUnmute", true);
            currentLoop.DOFade(baseVolumeLoop, R.get.sound.lengthFade).SetEase(Ease.InSine).SetId("fadeUnmute");
        }
    }

    private void StopAndResetMusic()
    {
        currentLoop.volume = baseVolumeLoop;
        currentLoop.Stop();
    }

    // GESTION DE LA COMMUNICATION AVEC LE MENU LOCAL
    public virtual void GoMap()
    {
        freezed = true;
        onMap = true;
    }

    public virtual void LeaveMap()
    {
        onMap = false;
    }

    public virtual void EndMap()
    {
        freezed = false;
        R.get.objHolder.AllowSwitch();
    }

    //GESTION DE LA COMMUNICATION AVEC LE BUTTON FOCUS
    public virtual void SetFocus(float scaleFocus = 1.4f)
    {
        if (onFocus)
            return;

        R.get.sound.focusObject.Play();

        float closestAngleDistance = 999f;
        closestAngle = -1;
        for (int i = 0; i < listFocusAngles.Count; i++)
        {
            if (Vector3.Angle(transform.rotation * Vector3.right, Quaternion.Euler(listFocusAngles[i]) * Vector3.right) < closestAngleDistance)
            {
                Quaternion transformRotation = transform.rotation;
                closestAngleDistance = Vector3.Angle(transformRotation * Vector3.right, Quaternion.Euler(listFocusAngles[i]) * Vector3.right);
                closestAngle = i;
            }
        }

        // The holder is frozen so that input and link switching leave the object alone during the
        // tween; QuitFocus and EndFocus release it.
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();

        // QuitFocus rotates back to this saved pose.
        saveAngleBeforeFocus = transform.rotation.eulerAngles;

        transform.DORotate(listFocusAngles[closestAngle], 0.4f).
            SetEase(Ease.OutQuad);
        transform.DOScale(scaleFocus, 0.4f).
            SetEase(Ease.OutQuad);

        onFocus = true;

        R.get.uiManager.ShowFocusMenu();
        R.get.uiManager.HideButtonMap();

        R.get.eventManager.FocusEvent();
    }

    /// <summary>
    /// Same steps as the overload above, with a fixed scale of 1.4 and closestAngle kept in a
    /// local.
    /// </summary>
    public virtual void SetFocus()
    {
        if (onFocus)
            return;

        R.get.sound.focusObject.Play();

        float scaleFocus = 1.4f;

        float closestAngleDistance = 999f;
        int closestAngle = -1;
        for (int i = 0; i < listFocusAngles.Count; i++)
        {
            Quaternion transformRotation = transform.rotation;
            if (Vector3.Angle(transformRotation * Vector3.right, Quaternion.Euler(listFocusAngles[i]) * Vector3.right) < closestAngleDistance)
            {
                Quaternion transformRotation1 = transform.rotation;
                closestAngleDistance = Vector3.Angle(transformRotation1 * Vector3.right, Quaternion.Euler(listFocusAngles[i]) * Vector3.right);
                closestAngle = i;
            }
        }

        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();

        saveAngleBeforeFocus = transform.rotation.eulerAngles;

        transform.DORotate(listFocusAngles[closestAngle], 0.4f).
            SetEase(Ease.OutQuad);
        transform.DOScale(scaleFocus, 0.4f).
            SetEase(Ease.OutQuad);

        onFocus = true;

        R.get.uiManager.ShowFocusMenu();
        R.get.uiManager.HideButtonMap();

        R.get.eventManager.FocusEvent();
    }

    /// <summary>
    /// Focus and map buttons stay locked until the 0.25 s return tween completes, and EndFocus then
    /// re-allows them together with rotation and switching. onFocus turns false immediately.
    /// </summary>
    public virtual void QuitFocus()
    {
        R.get.objHolder.FreezeFocus();
        R.get.objHolder.FreezeGoMenu();
        R.get.sound.unfocusObject.Play();

        transform.DORotate(saveAngleBeforeFocus, 0.25f).
            SetEase(Ease.OutQuad).OnComplete(EndFocus);
        transform.DOScale(1, 0.25f).
            SetEase(Ease.OutQuad);

        onFocus = false;
        
        R.get.eventManager.QuitFocusEvent();
    }

    public virtual void EndFocus()
    {
        R.get.objHolder.AllowGoMenu();
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowFocus();
    }

    public virtual void InitFromShortcut()
    {
        // OVERRIDE //
    }

    /// <summary>
    /// OnMouseOver fires on every frame the pointer is over the collider, so MouseEnter repeats
    /// while hovering.
    /// </summary>
    protected void OnMouseOver()
    {
        if (!onMap)
            MouseEnter();
    }
    protected void OnMouseExit()
    {
        MouseExit();
    }

    protected virtual void MouseEnter()
    {
        // OVERRIDE //
    }

    protected virtual void MouseExit()
    {
        // OVERRIDE //
    }
    
    /// <summary>
    /// Blocks clicks and hover through onMap without freezing Update.
    /// </summary>
    public virtual void GoSettings()
    {
        onMap = true;   
    }

    public virtual void EndSettings()
    {
        onMap = false;
    }
}
