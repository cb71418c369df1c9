using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Pot : ObjectBase
{
    private Transform lid;
    private GameObject potPartPrefab;
    private bool okAnim;
    private Material patternMat;

    private AudioSource interactionClip1;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        interactionClip1 = R.get.sound.Get(name, 3);
        lid = transform.Find("Lid").transform;
        potPartPrefab = transform.Find("PotPart").gameObject;
        // This is the shared material, so the gradient and texture set below reach every renderer
        // that uses this material.
        patternMat = transform.Find("pattern").GetComponent<MeshRenderer>().sharedMaterial;
    }

    public override void OnStart()
    {
        base.OnStart();
        patternMat.SetFloat("_progGradient", 0f);
        // The palette texture is chosen by the palette manager's current index when the pot
        // starts.
        patternMat.SetTexture("_tex", R.get.paletteManager.listPalette[R.get.paletteManager.currentPalette]);
        okAnim = true;
    }

    protected override void Update()
    {
        base.Update();
        // A link facing world forward gives a dot of 1 and a gradient of 0. A perpendicular link
        // gives 1, and facing backwards gives 2, which is clamped to 1.
        patternMat.SetFloat("_progGradient", Mathf.Clamp01(1 - Vector3.Dot(Vector3.forward, listLinks[1].transform.forward)));
    }

    protected override void OnClick()
    {
        base.OnClick();

        if(okAnim)
        {
            // okAnim is cleared before the coroutine starts and is restored only at its end, after
            // about 2.35 s of waits, so clicks during the sequence do nothing.
            okAnim = false;
            StartCoroutine(AnimPot());
        }
    }

    private IEnumerator AnimPot()
    {
        // Rotation, switching and going to the menu stay frozen for the whole sequence and are all
        // released together at the end.
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeGoMenu();

        if (interactionClip1 != null) interactionClip1.Play();

        bool canAddIng = false;
        Vector3 posIng = Vector3.zero;

        // The lid is snapped to its rest pose so each play starts from the same place.
        lid.localPosition = Vector3.zero;
        lid.localRotation = Quaternion.identity;
        // The PotPart child is cloned and the clone is given the prefab's pose and scale under the
        // pot. It stays hidden until the lid has started to lift.
        IngredientSpooky potPart = Instantiate(potPartPrefab).GetComponent<IngredientSpooky>();
        potPart.transform.parent = transform;
        potPart.transform.position = potPartPrefab.transform.position;
        potPart.transform.rotation = potPartPrefab.transform.rotation;
        potPart.transform.localScale = potPartPrefab.transform.localScale;
        potPart.Init("L");
        potPart.gameObject.SetActive(false);

        transform.DORotate(new Vector3(-70f, -164f, 179f), 0.5f).SetEase(Ease.OutQuad);
        transform.DOScale(1.15f, 0.35f).SetEase(Ease.OutQuad).SetDelay(0.15f);

        yield return new WaitForSeconds(0.5f);

        lid.DOLocalMoveZ(2f, 0.5f).SetEase(Ease.OutSine);
        lid.DOLocalRotate(new Vector3(18.7f, -28.4f, -1.96f), 0.4f).SetEase(Ease.OutSine).SetDelay(0.1f);

        yield return new WaitForSeconds(0.25f);

        potPart.gameObject.SetActive(true);
        potPart.transform.DOLocalMoveZ(3.1f, 0.8f).SetEase(Ease.OutSine);
        potPart.transform.DOLocalMoveX(1.8f, 0.55f).SetEase(Ease.InOutSine).SetDelay(0.3f);
        potPart.transform.DOScale(0.78f, 0.3f).SetEase(Ease.OutSine).SetDelay(0.5f);
        potPart.transform.DOLocalRotate(new Vector3(-31f, 26.7f, 40.4f), 0.7f).SetEase(Ease.OutSine).SetDelay(0.2f);
        // When the event manager reports no room, RemoveLeftIngredient runs during the 1 s wait,
        // before NewIngredient is asked for a position.
        canAddIng = R.get.eventManager.CanAddIngredient();

        if (canAddIng == false)
        {
            R.get.eventManager.RemoveLeftIngredient();
        }

        yield return new WaitForSeconds(1f);

        // NewIngredient returns the local target for the part, and SetOnMenu runs once the move
        // finishes. The part has reached scale 0.78 by then, so the extra shrink takes it to about
        // 0.507.
        posIng = R.get.eventManager.NewIngredient(potPart);
        lid.DOLocalMoveZ(0f, 0.2f).SetEase(Ease.InSine);
        lid.DOLocalRotate(new Vector3(0, 0, 0), 0.15f).SetEase(Ease.OutSine);
        potPart.transform.DOLocalMove(posIng, 0.5f).SetEase(Ease.OutSine).SetDelay(0.3f).OnComplete(potPart.SetOnMenu);
        potPart.transform.DOScale(new Vector3(potPart.transform.localScale.x * 0.65f, potPart.transform.localScale.y * 0.65f, potPart.transform.localScale.z * 0.65f), 0.35f).SetDelay(0.3f);

        yield return new WaitForSeconds(0.2f);

        transform.DORotate(new Vector3(-77f, 36f, -54f), 0.39f).SetEase(Ease.OutQuad);
        transform.DOScale(1f, 0.39f).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(0.4f);

        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();
        okAnim = true;
    }

    protected override void MouseEnter()
    {
        // The click cursor is shown only when a new sequence can start.
        if (okAnim)
        {
            R.get.SetCursorClick();
        } else
        {
            R.get.SetCursorNormal();
        }
    }

    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
