/*
 * A clickable secret card built on DisplaySecret. Init finds its child parts, ShowTween records
 * its resting rotation and shows the locked or unlocked back, and a click either flips or zooms
 * it. Clicking a discovered card closes the zoom of every other card and, off mobile, every
 * locket. It then becomes the secret manager's zoomed secret, starts its scene, and sends its
 * camera into the first shared render texture, which the frame shows. Clicking an undiscovered
 * card flips it and schedules TurnBack, and a second click turns it back at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CardSecret : DisplaySecret
{
    private Transform back;
    [HideInInspector]
    public bool isTurned;
    [HideInInspector]
    public Vector3 startRotBase;
    private GameObject backCardUnlocked;
    private GameObject backCardLocked;

    /// <summary>
    /// Must run before ShowTween or any click, since InitState and the zoom path use these
    /// references. BackCard is fetched twice, once as a Transform and once as the unlocked back.
    /// </summary>
    public void Init(){
        base.Init();
        back = transform.Find("BackCard").transform;
        iconPuzzle = transform.Find("Icon").GetComponent<MeshRenderer>();
        iconPuzzle.enabled = false;
        backCardLocked = transform.Find("BackCardLocked").gameObject;
        backCardUnlocked = transform.Find("BackCard").gameObject;
        backCardUnlocked.SetActive(false);
        typeSecret = "card";
    }
    public void TurnIfDiscovered(){
        if (discovered){
            // Adds 165 to 195 degrees about local Y, so the card lands roughly face-down with a
            // slight random tilt; a roll of 15 gives exactly 180.
            transform.DOLocalRotate(new Vector3(0f, 165f + UnityEngine.Random.Range(0f, 30f), 0f), 0.6f + UnityEngine.Random.Range(0f, 0.1f), RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart).SetDelay(UnityEngine.Random.Range(0f, 0.15f)).SetId("cardTween").OnComplete(UpdateStartRot);
            isTurned = true;
            R.get.sound.openLocket.Play();
        }
    }
    public void InitState(){
        if (discovered){
            backCardUnlocked.SetActive(true);
            backCardLocked.SetActive(false);
        }
        else{
            backCardUnlocked.SetActive(false);
            backCardLocked.SetActive(true);
        }
    }
    private void UpdateStartRot(){
        startRot = transform.rotation.eulerAngles;
    }
    private void OnMouseOver(){
        if (Input.GetMouseButtonDown(0) && okClick){
            if (discovered){
                foreach (KeyValuePair<string, CardSecret> card in R.get.uiManager.secretManager.listCards){
                    if (card.Value != this){
                        card.Value.HideZoom();
                    }
                }
                if (!R.get.mobile){
                    foreach (KeyValuePair<string, LocketSecret> locket in R.get.uiManager.secretManager.listLockets){
                        locket.Value.HideZoom();
                    }
                }
                R.get.sound.zoomLocket.Play();
                R.get.uiManager.secretManager.secretZoom = this;
                R.get.uiManager.OnZoomSecret();
                scene.StartScene();
                sceneCamera.enabled = true;
                Zoom();
                spriteFrame.enabled = false;
                // Camera output and frame material use the same texture, so the frame shows what
                // this card's scene camera renders.
                sceneCamera.targetTexture = R.get.listRenderTex[0];
                renderFrame.material.mainTexture = R.get.listRenderTex[0];
                renderFrame.enabled = true;
            }
            else if (!isTurned){
                // The id includes the object name, so this cancels only this card's pending flip
                // or delayed TurnBack.
                DOTween.Kill("cardTween" + name, false);
                R.get.sound.openLocket.Play();
                transform.DOLocalRotate(new Vector3(0f, 165f + UnityEngine.Random.Range(0f, 30f), 0f), 0.6f + UnityEngine.Random.Range(0f, 0.1f), RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart).SetDelay(UnityEngine.Random.Range(0f, 0.15f)).SetId("cardTween" + name);
                isTurned = true;
                // With ignoreTimeScale true, the card closes 2.6 s later whatever the time scale,
                // unless a click kills this id first.
                DOVirtual.DelayedCall(2.6f, TurnBack, true).SetId("cardTween" + name);
            }
            else if (isTurned){
                DOTween.Kill("cardTween" + name, false);
                TurnBack();
            }
        }
    }
    public void ShowTween(){
        base.ShowTween();
        startRotBase = transform.rotation.eulerAngles;
        UpdateStartRot();
        InitState();
    }
    public void TurnBack(){
        R.get.sound.closeLocket.Play();
        transform.DOLocalRotate(startRotBase, 0.5f).SetEase(Ease.OutQuart).SetId("cardTween");
        isTurned = false;
    }
    private void Zoom(){
        okClick = false;
        transform.DOLocalMove(new Vector3(11f, 0f, -192f), 0.35f, false).SetEase(Ease.OutSine);
        transform.DOLocalRotate(new Vector3(8f, 7f, -6f), 0.45f, RotateMode.Fast).SetEase(Ease.OutQuart);
        transform.DOScale(2f, 0.4f).SetEase(Ease.OutQuart);
    }

}
