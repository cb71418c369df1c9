/*
 * Runs a small desktop simulation on the in-game computer. Init finds six windows and seven
 * desktop icons by child name, initialises them and deactivates the object. Boot reactivates it
 * and plays a scale-up with a logo splash, while Stop collapses it and hides every window. While
 * on is true, Update writes the clock as HH:MM to the taskbar. Show and Close methods open or
 * instantly hide one window each, and RefreshWindowOrder restacks the public listOpenWindows by
 * layer and X offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ComputerOS : MonoBehaviour
{
    [HideInInspector]
    public OSWindowSettings settings;
    private OSWindow trash;
    private OSWindow readme;
    private OSWindowSnake snake;
    private OSWindowAudio audio;
    [HideInInspector]
    public OSWindowPaint paint;
    private OSIcon iconSettings;
    private OSIcon iconTrash;
    private OSIcon iconSnake;
    private OSIcon iconAudio;
    private OSIcon iconInternet;
    private OSIcon iconPaint;
    private OSIcon iconReadme;
    private List<OSWindow> listWindows;
    private List<OSIcon> listIcons;
    private TextMeshPro time;
    [HideInInspector]
    public bool on;
    private Transform boot;
    private SpriteRenderer bootLogo;
    [HideInInspector]
    public List<OSWindow> listOpenWindows;

    public void Init(){
        settings = transform.Find("settings").GetComponent<OSWindowSettings>();
        trash = transform.Find("trash").GetComponent<OSWindow>();
        snake = transform.Find("snake").GetComponent<OSWindowSnake>();
        audio = transform.Find("audio").GetComponent<OSWindowAudio>();
        paint = transform.Find("paint").GetComponent<OSWindowPaint>();
        readme = transform.Find("readme").GetComponent<OSWindow>();
        listWindows = new List<OSWindow>();
        listOpenWindows = new List<OSWindow>();
        listWindows.Add(settings);
        listWindows.Add(trash);
        listWindows.Add(snake);
        listWindows.Add(audio);
        listWindows.Add(paint);
        listWindows.Add(readme);
        for (int i = 0; i < listWindows.Count; i++){
            // Each window gets a reference back to this OS before the object is deactivated at the
            // end of Init.
            listWindows[i].Init(this);
        }
        boot = transform.Find("boot").transform;
        bootLogo = boot.Find("Logo").GetComponent<SpriteRenderer>();
        Transform desktop = transform.Find("desktop");
        iconSettings = desktop.Find("icon_settings").GetComponent<OSIcon>();
        iconTrash = desktop.Find("icon_trash").GetComponent<OSIcon>();
        iconSnake = desktop.Find("icon_snake").GetComponent<OSIcon>();
        iconAudio = desktop.Find("icon_audio").GetComponent<OSIcon>();
        iconInternet = desktop.Find("icon_internet").GetComponent<OSIcon>();
        iconPaint = desktop.Find("icon_paint").GetComponent<OSIcon>();
        iconReadme = desktop.Find("icon_readme").GetComponent<OSIcon>();
        listIcons = new List<OSIcon>();
        listIcons.Add(iconSettings);
        listIcons.Add(iconTrash);
        listIcons.Add(iconSnake);
        listIcons.Add(iconAudio);
        listIcons.Add(iconInternet);
        listIcons.Add(iconPaint);
        listIcons.Add(iconReadme);
        for (int j = 0; j < listIcons.Count; j++){
            listIcons[j].Init();
        }
        time = transform.Find("taskbar/time").GetComponent<TextMeshPro>();
        gameObject.SetActive(false);
    }
    public void Boot(){
        // Activation must come first, because Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        StartCoroutine(AnimBoot());
    }
    private IEnumerator AnimBoot()
    {
        U.SetAlpha(bootLogo, 0f);
        boot.gameObject.SetActive(true);
        // Starts flat so Y grows first and Z pops in with an overshoot 0.2 s later.
        transform.localScale = new Vector3(1f, 0f, 0.03f);
        transform.DOScaleY(1f, 0.25f).SetEase(Ease.InSine);
        transform.DOScaleZ(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
        HideAllWindow();
        on = true;
        // The logo fades in from 1 s to 1.75 s after Boot, and the boot screen is removed at 4.1
        // s.
        yield return new WaitForSeconds(0.75f);
        bootLogo.DOFade(1f, 0.75f).SetEase(Ease.OutQuad).SetDelay(0.25f);
        R.get.sound.Get("Tuto1", 1).Play();
        yield return new WaitForSeconds(3.35f);
        boot.gameObject.SetActive(false);
        yield break;
    }
    private void Update(){
        if (on){
            string text;
            // Pads hour and minute to two digits: 9:05 becomes "09:05" and 14:30 stays "14:30".
            if (DateTime.Now.Hour < 10){
                text = "0" + DateTime.Now.Hour;
            }
            else{
                text = string.Empty + DateTime.Now.Hour;
            }
            if (DateTime.Now.Minute < 10){
                text = text + ":0" + DateTime.Now.Minute;
            }
            else{
                text = text + ":" + DateTime.Now.Minute;
            }
            time.text = text;
        }
    }
    public void Stop(){
        on = false;
        StartCoroutine(AnimStop());
    }
    private IEnumerator AnimStop()
    {
        on = false;
        transform.DOScaleY(0f, 0.15f).SetDelay(0.08f).SetEase(Ease.OutCubic);
        transform.DOScaleZ(0.03f, 0.15f).SetEase(Ease.OutCubic);
        // Waits about the length of the collapse so the shrink is seen before windows are hidden
        // and the object is deactivated.
        yield return new WaitForSeconds(0.22f);
        HideAllWindow();
        gameObject.SetActive(false);
        yield break;
    }
    public void HideAllWindow(){
        for (int i = 0; i < listWindows.Count; i++){
            listWindows[i].HideInstant();
        }
    }
    public void ShowWindowSettings(){
        settings.Show();
    }
    public void ShowWindowTrash(){
        trash.Show();
    }
    public void ShowWindowAudio(){
        audio.Show();
    }
    public void ShowWindowSnake(){
        snake.Show();
    }
    public void ShowWindowPaint(){
        paint.Show();
    }
    public void ShowWindowReadme(){
        readme.Show();
    }
    public void ShowWindowInternet(){
        StartCoroutine(AnimInternet());
    }
    private IEnumerator AnimInternet()
    {
        yield return new WaitForSeconds(0.35f);
        // Opens an external web page in the system browser after a short delay.
        Application.OpenURL("https://games.example/collection");
        yield break;
    }

    public void CloseWindowSettings(){
        settings.HideInstant();
    }
    public void CloseWindowTrash(){
        trash.HideInstant();
    }
    public void CloseWindowAudio(){
        audio.HideInstant();
    }
    public void CloseWindowSnake(){
        snake.HideInstant();
    }
    public void CloseWindowPaint(){
        paint.HideInstant();
    }
    public void CloseWindowReadme(){
        readme.HideInstant();
    }
    public void Test(){
    }
    public void RefreshWindowOrder(){
        for (int i = 0; i < listOpenWindows.Count; i++){
            listOpenWindows[i].SetLayer("computer_" + i);
            // Index 0 gets the largest offset: with three open windows X is 0.04, 0.01 and -0.02,
            // stepping 0.03 left each time.
            listOpenWindows[i].transform.localPosition = new Vector3(-0.05f + listOpenWindows.Count * 0.03f - i * 0.03f, listOpenWindows[i].transform.localPosition.y, listOpenWindows[i].transform.localPosition.z);
            // Only the first window in the list gets RefreshEvent(true); all others get false.
            if (i == 0){
                listOpenWindows[i].RefreshEvent(true);
            }
            else{
                listOpenWindows[i].RefreshEvent(false);
            }
        }
    }
}
