/*
 * Handles global keys each frame. On desktop, Escape opens the quit menu and P clears all
 * PlayerPrefs. In demo mode, Space, or 40 seconds without input away from the Title object, resets
 * the save and achievements. On Android, Escape triggers the back action.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    int tempPalette;

    float timerReset = 0f;

    public void Init()
    {
    }

    void Update()
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                R.get.uiManager.ShowMenuQuitEchap();
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                PlayerPrefs.DeleteAll();
                R.get.ResolutionCheat();
            }
        }

        if (R.get.demoMode == true)
        {
            // Any key, or a mouse axis of at least 0.2, restarts the idle count.
            if (Input.anyKey || Mathf.Abs(Input.GetAxis("Mouse X")) >= 0.2f || Mathf.Abs(Input.GetAxis("Mouse Y")) >= 0.2f)
            {
                timerReset = 0f;
            }

            timerReset += Time.deltaTime;

            // No idle reset fires while the current object is named Title.
            if (timerReset >= 40f && R.get.objHolder.currentObject.name != "Title")
            {
                timerReset = 0f;
                R.get.sound.LeaveMap();
                R.get.saveManager.ResetSavedData();
                R.get.ResetAchievements();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                R.get.sound.LeaveMap();
                R.get.saveManager.ResetSavedData();
                R.get.ResetAchievements();
            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                R.get.AndroidButtonBack();
            }
        }
    }
}
