/*
 * Logs on start, then asks the scene object named KTAppRater to run OpenRateURLJS; Update and Main
 * do nothing.
 */
using UnityEngine;

[System.Serializable]
public class TestJS : MonoBehaviour
{
    public virtual void Start ()
    {
        print("start");
        // DontRequireReceiver keeps SendMessage silent if no component on that object defines
        // OpenRateURLJS.
        GameObject.Find("KTAppRater").SendMessage("OpenRateURLJS", SendMessageOptions.DontRequireReceiver);
    }
    
    public virtual void Update ()
    {
    }

    public virtual void Main ()
    {        
    }
}
