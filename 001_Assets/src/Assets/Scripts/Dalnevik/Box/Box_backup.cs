/*
 * Runs the same lock, key-chain and toggle flow as Box, but the contents are child Rigidbodies and
 * the lid motion comes from an Animator "open" bool. Opening makes every body non-kinematic so it
 * falls under physics. While the bodies are active, Update reparents each body every frame to the
 * nearer box half, or detaches it once it is more than 3 units from its parent's origin. Closing
 * freezes only the bodies that are still parented, and OnRemove puts every body back under the
 * bottom half at its recorded position.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static R;

public class Box_backup : ObjectBase
{
    /// <summary>
    /// GetComponentsInChildren also includes a Rigidbody on this object itself, if there is one.
    /// </summary>
    List<Rigidbody> listJewels;
    /// <summary>
    /// Index-aligned with listJewels, holding each body's starting local position relative to its
    /// parent at Init time.
    /// </summary>
    List<Vector3> listPosition;
    bool open;
    bool hasDoneKey;
    bool okKey;
    bool hasActivatedJewels;

    Transform boxTop;
    Transform boxBottom;

    Animator anim;
    Transform key;

    AudioSource interactionClipLocked;
    AudioSource interactionClipUnlocking;
    AudioSource interactionClipOpening;
    AudioSource interactionClipClosing;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        listJewels = new List<Rigidbody>(GetComponentsInChildren<Rigidbody>());
        listPosition = new List<Vector3>();
        for (int i = 0; i < listJewels.Count; i++)
        {
            listPosition.Add(listJewels[i].transform.localPosition);
        }

        boxTop = transform.Find("roundBox/roundBox_top");
        boxBottom = transform.Find("roundBox/roundBox_bottom");
        key = transform.Find("roundBox/roundBox_top/Object/key");
        // The Animator is taken from the first child; it throws later if that child has none.
        anim = transform.GetChild(0).GetComponent<Animator>();

        interactionClipLocked = R.get.sound.Get(name, 3);
        interactionClipUnlocking = R.get.sound.Get(name, 4);
        interactionClipOpening = R.get.sound.Get(name, 5);
        interactionClipClosing = R.get.sound.Get(name, 6);

        hasDoneKey = false;
        okKey = false;
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (!hasDoneKey)
        {
            if (R.get.saveManager.listSecrets["Box"] >= 1)
            {
                hasDoneKey = true;
                AnimBox1();
                interactionClipUnlocking.Play();
            }
            else
            {
                interactionClipLocked.Play();
            }
        }
        else if (okKey)
        {
            if (!open)
            {
                anim.SetBool("open", true);
                DOTween.Kill("boxTween");
                interactionClipOpening.Play();
                // The bodies are released 0.05 s after the open animation starts.
                DOVirtual.DelayedCall(0.05f, ActivateJewels);
                boxTop.DOLocalMoveX(-1f, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.3f).SetId("boxTween");
                boxBottom.DOLocalMoveX(1f, 0.5f).SetEase(Ease.OutQuart).SetDelay(0.3f).SetId("boxTween");
                open = true;
                if (R.get.saveManager.listSecrets["Box"] == 1)
                {
                    R.get.saveManager.UpdateSecret("Box", 99);
                }
                DeactivateLinks();

            }
            else
            {
                DOTween.Kill("boxTween");
                interactionClipClosing.Play();
                // The "open" bool is cleared after 0.1 s. DeactivateJewels runs only if the bottom
                // tween completes, so reopening within 0.5 s leaves the bodies dynamic.
                DOVirtual.DelayedCall(0.1f, AnimClose).SetId("boxTween");
                DOVirtual.DelayedCall(0.5f, ActivateLinks).SetId("boxTween");
                boxTop.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutQuart).SetId("boxTween");
                boxBottom.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutQuart).SetId("boxTween").OnComplete(DeactivateJewels);

                open = false;
            }
        }
    }

    void ActivateJewels()
    {
        if (!hasActivatedJewels)
        {
            hasActivatedJewels = true;
            for (int i = 0; i < listJewels.Count; i++)
            {
                listJewels[i].isKinematic = false;
            }
        }
    }

    /// <summary>
    /// Bodies detached by Update, whose parent is null, stay dynamic and keep falling freely.
    /// </summary>
    void DeactivateJewels()
    {
        if (hasActivatedJewels)
        {
            hasActivatedJewels = false;
            for (int i = 0; i < listJewels.Count; i++)
            {
                if (listJewels[i].transform.parent != null)
                {
                    listJewels[i].isKinematic = true;
                }
            }
        }
    }

    void AnimClose()
    {
        anim.SetBool("open", false);
    }

    void ActivateLinks()
    {
        R.get.objHolder.AllowSwitch();
    }

    void DeactivateLinks()
    {
        R.get.objHolder.FreezeSwitch();
    }

    public override void OnStart()
    {
        base.OnStart();
        key.gameObject.SetActive(false);
    }

    public override void OnRemove()
    {
        base.OnRemove();

        DOTween.Kill("boxTween");
        // Every body goes back under boxBottom at its recorded local position. The loop assumes
        // listPosition and listJewels still have the same length.
        for (int i = 0; i < listJewels.Count; i++)
        {
            listJewels[i].transform.parent = boxBottom;
            listJewels[i].transform.localPosition = listPosition[i];
            listJewels[i].isKinematic = true;
        }
        open = false;
        hasActivatedJewels = false;
        anim.SetBool("open", false);

        boxTop.localPosition = Vector3.zero;
        boxBottom.localPosition = Vector3.zero;

        ActivateLinks();
    }

    void AnimBox1()
    {
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeRotation();
        transform.DORotate(new Vector3(19f, 152f, -104f), 0.45f).SetEase(Ease.OutSine).OnComplete(AnimBox2);
    }

    void AnimBox2()
    {
        key.gameObject.SetActive(true);
        key.DOLocalMove(new Vector3(-0.81f, -3.38f, -1.89f), 0.6f).SetEase(Ease.OutQuad);
        key.DOScale(4f, 0.6f).SetEase(Ease.InQuart).SetDelay(0f);
        float t = 0.62f;
        key.DOLocalMove(new Vector3(0.32f, -3.76f, -0.5f), 0.75f).SetEase(Ease.OutSine).SetDelay(t);
        key.DOLocalRotate(new Vector3(-80f, 35f, -126f), 0.75f).SetEase(Ease.OutSine).SetDelay(t);
        key.DOScale(1f, 0.55f).SetEase(Ease.OutQuart).SetDelay(t);

        key.DOLocalMove(new Vector3(0.65f, -0.238f, -0.01f), 0.65f).SetEase(Ease.OutQuart).SetDelay(t * 2.7f).OnComplete(AnimBox3);
    }

    void AnimBox3()
    {
        key.DOLocalRotate(new Vector3(-80f, 35f, 137f), 0.35f).SetEase(Ease.OutQuart).SetDelay(0.1f);
        key.DOLocalRotate(new Vector3(-80f, 35f, -126f), 0.35f).SetEase(Ease.InOutQuart).SetDelay(0.45f);
        key.DOLocalMove(new Vector3(-0.98f, -16.32f, -2.33f), 0.65f).SetEase(Ease.InQuart).SetDelay(1f).OnComplete(EndAnimBox);
    }

    void EndAnimBox()
    {
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowRotation();
        key.gameObject.SetActive(false);
        okKey = true;
    }

    /// <summary>
    /// For each active body, the distance test uses its local position, so it is measured from the
    /// current parent's origin. For example, (2, 2, 2) is about 3.46 away and is detached. After
    /// detaching, the parent is null, so the reassignment below is skipped for the rest of the
    /// session.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (hasActivatedJewels)
        {
            for (int i = 0; i < listJewels.Count; i++)
            {
                if (Vector3.Distance(Vector3.zero, listJewels[i].transform.localPosition) > 3)
                {
                    listJewels[i].transform.parent = null;
                }

                if (listJewels[i].transform.parent != null)
                {
                    // Compares world distances to the two halves' pivots, so a body follows
                    // whichever half it is nearer to as they slide apart.
                    if (Vector3.Distance(boxTop.position, listJewels[i].transform.position) < Vector3.Distance(boxBottom.position, listJewels[i].transform.position))
                    {
                        listJewels[i].transform.parent = boxTop.transform;
                    }
                    else
                    {
                        listJewels[i].transform.parent = boxBottom.transform;
                    }
                }
            }
        }
    }

}
