/*
 * On click, when no animation is running, Flask plays a timed coroutine. The coroutine freezes the
 * object holder's rotation, switching and menu, tilts and enlarges the flask, and pops the cork.
 * It then spawns a copy of the FlaskPart child as an IngredientSpooky and passes it to the event
 * manager, which returns where the part flies to, before returning the flask to its saved pose and
 * unfreezing the holder. The okAnim flag is shared by OnClick, the coroutine and MouseEnter, so
 * clicks during the roughly 2.3 second sequence are ignored. Update separately feeds the flask's
 * tilt into the glass material every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Flask : ObjectBase
{

    //PARTS
    MeshRenderer mr;
    Transform cork;
    Vector3 corkLocalPosition;

    GameObject flaskPartPrefab;

    /// <summary>
    /// True while no flask animation runs; set in OnStart, cleared when a click starts AnimFlask
    /// and set again at its last step.
    /// </summary>
    private bool okAnim;

    AudioSource interactionClip1;

    #region methods

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        interactionClip1 = R.get.sound.Get(name, 3);

        cork = transform.Find("flask_plug").transform;
        // Saved so each animation can snap the cork back to its closed spot before the pop and
        // tween it home afterwards.
        corkLocalPosition = cork.localPosition;

        // The FlaskPart child acts as a template that is cloned on every click.
        flaskPartPrefab = transform.Find("FlaskPart").gameObject;
        mr = transform.Find("flask_glass").GetComponent<MeshRenderer>();
    }

    protected override void Update()
    {
        base.Update();
        // The value is 1 minus the dot product of world forward and the flask's forward, clamped
        // to 0..1: facing forward gives 0, turned 90 degrees gives 1, and facing backward (dot -1,
        // raw 2) is clamped to 1.
        mr.material.SetFloat("_progGradient", Mathf.Clamp01(1- Vector3.Dot(Vector3.forward,transform.forward)));
    }

    

    #endregion


    public override void OnStart()
    {
        base.OnStart();
        okAnim = true;
        mr.material.SetFloat("_progGradient", 0);
        // The tint is the palette manager's main color for its current palette, read again each
        // time the flask starts.
        mr.material.SetColor("_solidColor", R.get.paletteManager.GetMainColorFromPalette(R.get.paletteManager.currentPalette));
    }
    public override void OnRemove()
    {
        base.OnRemove();
        mr.material.SetFloat("_progGradient", 0);
    }

    protected override void OnClick()
    {
        base.OnClick();
        if (okAnim)
        {
            okAnim = false;
            StartCoroutine(AnimFlask());
        }
    }

    #region coroutine

    IEnumerator AnimFlask()
    {
        if (interactionClip1 != null)
        {
            interactionClip1.Play();
        }

        bool canAddIng = false;
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeGoMenu();

        // Saved before the tilt so the final DORotate can return to the pre-click orientation.
        Vector3 saveAngle = transform.rotation.eulerAngles;

        // Snaps the cork closed so a sequence never starts from a half-moved cork.
        cork.localPosition = corkLocalPosition;
        cork.localRotation = Quaternion.identity;

        // The clone is reparented to the flask and given the template's position, rotation and
        // scale, so it starts exactly where the template sits; it stays inactive until the cork is
        // out.
        IngredientSpooky flaskPart = Instantiate(flaskPartPrefab).GetComponent<IngredientSpooky>();
        flaskPart.transform.parent = transform;
        flaskPart.transform.position = flaskPartPrefab.transform.position;
        flaskPart.transform.rotation = flaskPartPrefab.transform.rotation;
        flaskPart.transform.localScale = flaskPartPrefab.transform.localScale;
        flaskPart.Init("E");
        flaskPart.gameObject.SetActive(false);

        transform.DORotate(new Vector3(-72, -131, -135), 0.5f).SetEase(Ease.OutQuad);
        transform.DOScale(1.15f,0.35f).SetEase(Ease.OutQuad).SetDelay(0.15f);

        yield return new WaitForSeconds(0.4f);

        // CORK
        cork.DOLocalMoveZ(5, 0.5f, false).SetEase(Ease.OutSine);
        cork.DOLocalRotate(new Vector3(-22, -40, -5), 0.4f).SetEase(Ease.OutSine).SetDelay(0.1f);

        yield return new WaitForSeconds(0.4f);

        // FLASK PART
        flaskPart.gameObject.SetActive(true);
        flaskPart.transform.DOLocalMoveZ(3.5f, 0.7f, false).SetEase(Ease.InOutQuint);
        flaskPart.transform.DOScale(new Vector3(0.3f, 0.3f, 0.6f), 0.1f).SetEase(Ease.InOutSine);
        flaskPart.transform.DOScale(0.6f, 0.5f).SetEase(Ease.OutElastic).SetDelay(0.4f);
        flaskPart.transform.DOLocalRotate(new Vector3(71, 67, 52), 0.7f).SetEase(Ease.OutSine).SetDelay(0.2f);

        yield return new WaitForSeconds(0.6f);

        // When the event manager reports no room, the leftmost ingredient is removed before the
        // new one is added.
        canAddIng = R.get.eventManager.CanAddIngredient();
        if (!canAddIng)
        {
            R.get.eventManager.RemoveLeftIngredient();
        }

        yield return new WaitForSeconds(0.3f);

        // The returned point is treated as a local position, since it drives DOLocalMove on a part
        // parented to the flask.
        Vector3 posIng = R.get.eventManager.NewIngredient(flaskPart);

        flaskPart.transform.DOLocalMove(posIng, 0.5f, false).SetEase(Ease.OutSine).SetDelay(0.3f).OnComplete(flaskPart.SetOnMenu);
        // Shrinks to 65% of whatever scale the part has at this moment; if the elastic tween has
        // reached 0.6, the target is 0.39.
        flaskPart.transform.DOScale(new Vector3(flaskPart.transform.localScale.x * 0.65f, flaskPart.transform.localScale.y * 0.65f, flaskPart.transform.localScale.z * 0.65f), 0.35f).SetDelay(0.3f);

        yield return new WaitForSeconds(0.2f);

        cork.DOLocalMove(corkLocalPosition, 0.2f, false).SetEase(Ease.InSine);
        cork.DOLocalRotate(Vector3.zero, 0.15f).SetEase(Ease.OutSine);
        transform.DORotate(saveAngle, 0.39f).SetEase(Ease.OutQuad);
        transform.DOScale(1, 0.39f).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(0.4f);

        // Released only after the 0.4 second restore tweens, so the player cannot rotate, switch
        // or leave mid-animation.
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();
        okAnim = true;
    }

    #endregion

    /// <summary>
    /// The click cursor appears only when a click would start a new animation.
    /// </summary>
    protected override void MouseEnter()
    {
        if (okAnim)
        {
            R.get.SetCursorClick();
        }
        else
        {
            R.get.SetCursorNormal();
        }

    }
    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }

}
