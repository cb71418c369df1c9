/*
 * Runs a mortar that collects dropped ingredients, opens itself to take them, and mixes them into
 * a potion when clicked. ReceiveIngredient opens the mortar, animates the ingredient into one of
 * the mark slots, and restarts a 2.6 s timer that closes it again. Clicking runs MixAnim, which
 * reads the collected ingredient types as a recipe, sets the matching potion on the event manager,
 * then destroys the ingredients. The okAnim flag and the object holder's freeze calls keep the
 * player from clicking, rotating or switching while any of these animations run.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Mortar : ObjectBase
{
    Transform pestle;
    /// <summary>
    /// True only when no open, close or mix animation is running; it gates both clicks and the
    /// click cursor.
    /// </summary>
    bool okAnim;
    List<Transform> listIngMarks;
    List<IngredientSpooky> listIngInside;
    ParticleSystem poofPotion;
    ParticleSystem poofPotion_bad;
    string potion;
    AudioSource ingredientClip;
    AudioSource mixingClip;
    AudioSource successClip;
    AudioSource successClip2;
    AudioSource failClip;
    
    int potionRecipe;
    
    /// <summary>
    /// Set when opening starts and cleared when closing starts, so an ingredient that arrives
    /// mid-close reopens the mortar.
    /// </summary>
    bool mortarOpen;
    Vector3 pestleInitPos;
    Vector3 pestleInitRot;
    /// <summary>
    /// The mortar's pose before opening or mixing, which CloseMortar tweens back to.
    /// </summary>
    Vector3 initRot;
    float initScale;
    Coroutine timerMortarCoroutine;
    Coroutine closeMortarCoroutine;
    /// <summary>
    /// True while CloseMortar runs, so OpenMortar knows to cancel it.
    /// </summary>
    bool onCloseMortar;
    
    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);
        
        ingredientClip = R.get.sound.Get(this.name, 3);
        mixingClip = R.get.sound.Get(this.name, 4);
        successClip = R.get.sound.Get(this.name, 5);
        failClip = R.get.sound.Get(this.name, 6);
        successClip2 = R.get.sound.Get(this.name, 7);
        
        pestle = transform.Find("Pestle").transform;
        poofPotion = transform.Find("sparkles1").GetComponent<ParticleSystem>();
        poofPotion_bad = transform.Find("sparklesMiss").GetComponent<ParticleSystem>();
        
        listIngMarks = new List<Transform>();
        listIngInside = new List<IngredientSpooky>();
        
        // Each child of IngMarks is a slot position; ingredients fill them in child order.
        Transform ingMarks = transform.Find("IngMarks").transform;
        for (int i = 0; i < ingMarks.childCount; i++)
        {
            listIngMarks.Add(ingMarks.GetChild(i).transform);
        }
    }
    
    public override void OnStart()
    {
        base.OnStart();
        
        okAnim = true;
        potionRecipe = 0;
        // The pestle's rest pose is captured once at start, so later closes return it there.
        pestleInitPos = pestle.localPosition;
        pestleInitRot = pestle.localRotation.eulerAngles;
    }
    
    protected override void OnClick()
    {
        base.OnClick();
        
        if (okAnim)
        {
            okAnim = false;
            StartCoroutine(MixAnim());
        }
    }
    
    void TestIfPotionRecipe()
    {
        // The four parts hold each type's letters, and listStr joins them as all M, then E, L, T
        // whatever the drop order. For example, drops L, E, M give "MEL" (recipe 1), and E, L, E,
        // L give "EELL" (recipe 3).
        string listStr = string.Empty;
        string MlistStr = string.Empty;
        string ElistStr = string.Empty;
        string LlistStr = string.Empty;
        string TlistStr = string.Empty;
        
        for (int i = 0; i < listIngInside.Count; i++)
        {
            switch (listIngInside[i].ingredientType)
            {
                case "M": MlistStr += "M"; break;
                case "E": ElistStr += "E"; break;
                case "L": LlistStr += "L"; break;
                case "T": TlistStr += "T"; break;
                // Any unknown type counts as an extra M.
                default: MlistStr += "M"; break;
            }
            
            // listStr is only set inside the loop, so an empty mortar keeps string.Empty and gets
            // recipe 0.
            listStr = MlistStr + ElistStr + LlistStr + TlistStr;
        }
        
        switch (listStr)
        {
            case "MEL": potionRecipe = 1;           break;
            case "MMELT": potionRecipe = 2;         break;
            case "EELL": potionRecipe = 3;          break;
            default: potionRecipe = 0;              break;
        }
    }
    
    void EndMixPotion()
    {
        switch(potionRecipe)
        {
            case 1: R.get.eventManager.SetPotion(1);  R.get.eventManager.FadeColorBackground(); break;
            case 2: R.get.eventManager.SetPotion(2);  R.get.eventManager.FadeColorBackground(); break;
            case 3: R.get.eventManager.SetPotion(3);  R.get.eventManager.FadeColorBackground(); break;
            default:
            // On a failed mix, any active potion is cleared, but the background only fades if a
            // potion had been active, so a fail with no potion leaves the colour alone.
            int tempPotion = R.get.eventManager.activePotion;
            R.get.eventManager.SetPotion(0);
            if (tempPotion != 0) { R.get.eventManager.FadeColorBackground(); }
            break;
        }
        
        ResetMortar();
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();
        okAnim = true;
        // Link 0 was deactivated when the first ingredient arrived; it comes back only after a mix
        // ends.
        listLinks[0].Activate();
    }
    
    IEnumerator MixAnim()
    {
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeGoMenu();
        if (mixingClip != null) { mixingClip.Play(); }
        // The current pose is stored as the rest pose, the same as OpenMortar does when it is not
        // interrupting a close.
        initRot = transform.rotation.eulerAngles;
        initScale = transform.localScale.x;
        
        
        yield return new WaitForSeconds(0.05f);

        transform.DORotate(new Vector3(-81f, -144f, -40f), 0.3f).SetEase(Ease.OutQuad);
        // Two yoyo loops of 0.77 s move the pestle out and back over 1.54 s. The Z shake runs 8
        // loops of 0.21 s, about 1.68 s, so both are still running when the recipe is checked at
        // 1.3 s.
        pestle.DOLocalMoveX(-0.26f, 0.77f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
        pestle.DOLocalRotate(new Vector3(-1.5f, -18.3f, 1.2f), 0.77f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
        pestle.DOLocalMoveZ(0.35f, 0.21f).SetEase(Ease.InOutQuad).SetLoops(8, LoopType.Yoyo);
        
        yield return new WaitForSeconds(1.3f);
        
        TestIfPotionRecipe();
        
        if (potionRecipe != 0)
        {
            poofPotion.Play();
            if (successClip != null) { successClip.Play(); }

            // The success and fail waits (0.79 s against 0.95 s) let each particle effect play
            // before the ingredients are destroyed.
            yield return new WaitForSeconds(0.79f);
            
            EndMixPotion();
            if (successClip2 != null) { successClip2.Play(); }
        }
        else
        {
            poofPotion_bad.Play();
            if (failClip != null) { failClip.Play(); }
            
            yield return new WaitForSeconds(0.95f);
            
            EndMixPotion();
            R.get.sound.Get("Phone", 4).Play();
        }
    }
    
    public bool CanReceiveIngredient()
    {
        return true;
    }
    
    public void ReceiveIngredient(IngredientSpooky ing)
    {
        // Blocks clicks, so a mix cannot start while an ingredient is still flying in.
        okAnim = false;
        listLinks[0].Deactivate();
        StartCoroutine(AnimReceiveIngredient(ing));
        
        // A second ingredient during an open mortar only restarts the close timer inside
        // AnimReceiveIngredient.
        if (!mortarOpen) { StartCoroutine(OpenMortar()); }
    }
    
    IEnumerator OpenMortar()
    {
        mortarOpen = true;
        okAnim = false;
        
        R.get.objHolder.FreezeRotation();
        R.get.objHolder.FreezeSwitch();
        R.get.objHolder.FreezeGoMenu();
        
        // When cutting off a close, the rest pose is kept as stored, because the transform is now
        // mid-tween and reading it would store a half-closed pose.
        if (onCloseMortar) 
        {
            // Close tweens are tagged "closeMortar" so they can be killed here without touching
            // other tweens. closeMortarCoroutine is always set when onCloseMortar is true, since
            // CloseMortar only starts through it.
            DOTween.Kill("closeMortar");
            StopCoroutine(closeMortarCoroutine);
        }
        else
        {
            initRot = transform.rotation.eulerAngles;
            initScale = transform.localScale.x;
        }
        
        yield return new WaitForSeconds(0.15f); 

        transform.DORotate(new Vector3(-62f, -172f, 15.7f), 0.44f).SetEase(Ease.OutQuad);
        transform.DOScale(1.25f, 0.44f).SetEase(Ease.OutQuad).SetDelay(0.15f);
        
        yield return new WaitForSeconds(0.2f);

        pestle.DOLocalRotate(new Vector3(7.4f, 25.2f, -4.6f), 0.35f).SetEase(Ease.OutSine);
        pestle.DOLocalMove(new Vector3(1.71f, 0.06f, 1.1f), 0.7f).SetEase(Ease.InOutCubic);
    }
    
    IEnumerator TimerCloseMortar()
    {
        yield return new WaitForSeconds(2.6f);

        // The handle is kept so OpenMortar can stop this close if a new ingredient lands.
        closeMortarCoroutine = StartCoroutine(CloseMortar());
    }
    
    IEnumerator AnimReceiveIngredient(IngredientSpooky ing)
    {
        // Each new ingredient restarts the 2.6 s countdown, so the mortar closes 2.6 s after the
        // last drop, not the first.
        if (timerMortarCoroutine != null) { StopCoroutine(timerMortarCoroutine); }
        timerMortarCoroutine = StartCoroutine(TimerCloseMortar());
        
        yield return new WaitForSeconds(0.3f);
        
        if (ingredientClip != null) { ingredientClip.Play(); }
        yield return new WaitForSeconds(0.3f);
        
        // The X tweens split the 1.4 s arc in two halves: out to 2.3, then back to -0.45 while Y
        // rises to 2.6.
        ing.transform.DOMoveY(2.6f, 1.15f).SetEase(Ease.InOutQuad);
        ing.transform.DOMoveX(2.3f, 0.7f).SetEase(Ease.InOutQuad);
        ing.transform.DOMoveX(-0.45f, 0.7f).SetEase(Ease.InOutQuad).SetDelay(0.7f);
        ing.transform.DORotate(new Vector3(30f + UnityEngine.Random.Range(0f, 45f), 30f + UnityEngine.Random.Range(0f, 45f), 30f + UnityEngine.Random.Range(0f, 45f)), 1.4f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad);

        yield return new WaitForSeconds(0.1f);
        // Parenting to the mortar makes the ingredient follow its open rotation and scale. The
        // scale tweens below are then taken from the local scale after reparenting.
        ing.transform.parent = this.transform;
        Vector3 ingBaseScale = ing.transform.localScale;
        ing.transform.DOScale(ingBaseScale * 1.4f, 0.6f).SetEase(Ease.InQuart);
        ing.transform.DOScale(ingBaseScale * 1.1f, 0.4f).SetEase(Ease.InCubic).SetDelay(0.75f);

        yield return new WaitForSeconds(1.03f);
        
        // Setting Z to 0 before the drop puts the ingredient at depth 0 before the Y and X tweens;
        // DOMoveZ later moves it to the slot's depth.
        ing.transform.position = new Vector3(ing.transform.position.x, ing.transform.position.y, 0f);
        ing.transform.DOMoveY(-1.2f, 0.42f).SetEase(Ease.InQuad);
        ing.transform.DOMoveX(0f, 0.2f).SetEase(Ease.InQuad).SetDelay(0.2f);
        
        yield return new WaitForSeconds(0.4f);
        
        {
            // The slot index wraps by modulo. With 3 marks, the 4th ingredient goes back to mark
            // 0. The ingredient is added right after its slot is chosen, so the next one gets the
            // next slot.
            Vector3 destPos = listIngMarks[listIngInside.Count % listIngMarks.Count].position;
            listIngInside.Add(ing);
            ing.transform.DOMoveY(destPos.y, 0.42f).SetEase(Ease.InQuad);
            ing.transform.DOMoveX(destPos.x, 0.2f).SetEase(Ease.InQuad).SetDelay(0.2f);
            ing.transform.DOMoveZ(destPos.z, 0.2f).SetEase(Ease.InQuad).SetDelay(0.2f);
            
            yield return new WaitForSeconds(0.25f);
        }
        
        
        R.get.eventManager.RemoveIngredient(ing);
    }
    
    IEnumerator CloseMortar()
    {
        // mortarOpen is cleared at the start, so an ingredient arriving during these 0.8 s starts
        // OpenMortar and cancels this close.
        onCloseMortar = true;
        mortarOpen = false;
        
        pestle.DOLocalRotate(pestleInitRot, 0.36f).SetEase(Ease.OutSine).SetDelay(0.18f).SetId("closeMortar");
        pestle.DOLocalMove(pestleInitPos, 0.6f).SetEase(Ease.InOutCubic).SetId("closeMortar");

        yield return new WaitForSeconds(0.4f);
        
        transform.DORotate(initRot, 0.38f).SetEase(Ease.OutQuad).SetId("closeMortar");
        transform.DOScale(initScale, 0.28f).SetEase(Ease.OutQuad).SetDelay(0.15f).SetId("closeMortar");
        
        yield return new WaitForSeconds(0.4f);
        
        onCloseMortar = false;
        R.get.objHolder.AllowRotation();
        R.get.objHolder.AllowSwitch();
        R.get.objHolder.AllowGoMenu();
        okAnim = true;
    }
    
    void ResetMortar()
    {
        for (int i = 0; i < listIngInside.Count; i++)
        {
            // Detaching before Destroy takes the ingredient out of the mortar's hierarchy during
            // the rest of the frame, since Destroy only takes effect at the end of it.
            listIngInside[i].transform.parent = null;
            Destroy(listIngInside[i].gameObject);
            listIngInside[i] = null;
        }
        
        // A fresh list drops the null entries left by the loop, so the next ingredient's slot
        // index starts at 0 again.
        listIngInside = new List<IngredientSpooky>();
    }
    
    protected override void MouseEnter()
    {
        if (okAnim) { R.get.SetCursorClick(); }
        else { R.get.SetCursorNormal(); }
    }
    protected override void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
