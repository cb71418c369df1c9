/*
 * Each frame turns this object toward the inverse of the focused object's rotation combined with
 * that of its first link, exaggerated by 1.5, slowly smoothed and capped at 100 degrees per
 * second.
 */
using UnityEngine;

public class autoSpin : MonoBehaviour
{
    Quaternion smoothedRot = Quaternion.identity;

    void Start()
    {

    }

    void Update()
    {
        var offset = Quaternion.Inverse(R.get.objHolder.currentObject.listLinks[0].transform.localRotation) * Quaternion.Inverse(R.get.objHolder.currentObject.transform.localRotation);
        offset = Quaternion.SlerpUnclamped(Quaternion.identity, offset, 1.5f);
        smoothedRot = Quaternion.Slerp(smoothedRot, offset, Time.deltaTime * 0.2f);

        transform.rotation = Quaternion.RotateTowards(transform.rotation, smoothedRot, 100 * Time.deltaTime);
    }
}
