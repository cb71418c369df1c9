/*
 * Counts one physics body's passage through an hourglass. After Init saves its local position,
 * OnStart restores that position and lets physics move it, and OnRemove makes it kinematic and
 * puts it back. Crossing TriggerObject1 and then TriggerObject2 sends +1 and then -1 to the event
 * manager's hourglass transition, with the signs swapped when started from Kalei. hasTriggered
 * makes the two triggers alternate, so re-entering the same trigger counts once.
 */
using UnityEngine;

public class SableHourglass : MonoBehaviour
{
    public Rigidbody rig;
    private bool active;
    private bool hasTriggered;
    private Vector3 savePosition;
    private bool fromKalei;
    private Hourglass parent;

    public void Init(Hourglass hourglass)
    {
        parent = hourglass;
        rig = GetComponent<Rigidbody>();
        savePosition = transform.localPosition;
    }

    public void OnStart(bool _fromKalei)
    {
        transform.localPosition = savePosition;
        active = true;
        rig.isKinematic = false;
        fromKalei = _fromKalei;
        hasTriggered = false;
    }

    public void OnRemove()
    {
        active = false;
        rig.isKinematic = true;
        transform.localPosition = savePosition;
    }

    private void OnTriggerEnter(Collider collider)
    {
        // While the hourglass is on the map, no crossing counts and hasTriggered stays as it was.
        if (parent.onMap)
        {
            return;
        }
        if (collider.tag == "TriggerObject1" && active && !hasTriggered)
        {
            hasTriggered = true;
            if (!fromKalei)
            {
                parent.PlayTickClip();
                R.get.eventManager.UpdateHourglassTransition(1);
            }
            else
            {
                parent.PlayTickClip();
                R.get.eventManager.UpdateHourglassTransition(-1);
            }
        }
        if (collider.tag == "TriggerObject2" && active && hasTriggered)
        {
            hasTriggered = false;
            if (!fromKalei)
            {
                parent.PlayTickClip();
                R.get.eventManager.UpdateHourglassTransition(-1);
            }
            else
            {
                parent.PlayTickClip();
                R.get.eventManager.UpdateHourglassTransition(1);
            }
        }
    }
}
