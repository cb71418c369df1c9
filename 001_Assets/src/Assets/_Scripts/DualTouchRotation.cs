/*
 * Rotates this object about the world Z axis by the angle between the vector joining two touch
 * points when the gesture starts and that vector now. With no touches, holding F and dragging the
 * mouse does the same, using the object's own position as the first point. Update runs this only
 * while three flags read through R.get.objHolder are all false.
 */
using UnityEngine;

public class DualTouchRotation : MonoBehaviour
{
    private Touch t;
    private Touch t2;
    private Camera cam;

    private Vector3 baseDirection;
    private Vector3 currentDirection;

    private float baseAngle;
    private float currentAngle;

    private Quaternion baseTransformRot;

    /// <summary>
    /// cam is only assigned here, so Init must run before any gesture is handled.
    /// </summary>
    public void Init()
    {
        cam = Camera.main;
        baseTransformRot = transform.rotation;
    }

    private void Update()
    {
        if(!R.get.objHolder.freezed && !R.get.objHolder.freezeFocus && !R.get.objHolder.verticalRotationLocked)
            DetectMultitouch();
    }

    public void DetectMultitouch()
    {
        //Detect if there are two fingers in the screen.
        if (Input.touches.Length > 1)
        {
            t = Input.GetTouch(0);
            t2 = Input.GetTouch(1);

            // The +1 z places both points one unit in front of the camera; only the second touch's
            // phase drives the gesture.
            HandleDualTouch(cam.ScreenToWorldPoint((Vector3)t.position + new Vector3(0, 0, 1)), cam.ScreenToWorldPoint((Vector3)t2.position + new Vector3(0, 0, 1)), t2.phase);
        }
        else if (Input.touchCount == 0)
        {
            if (Input.GetKey(KeyCode.F))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // On the press frame GetMouseButton is also true, so Began and then Moved both
                    // run in the same frame.
                    HandleDualTouch(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 1)), TouchPhase.Began);
                }

                if (Input.GetMouseButton(0))
                {
                    HandleDualTouch(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 1)), TouchPhase.Moved);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    // Ended matches no branch in HandleDualTouch, so releasing leaves the rotation
                    // where it is.
                    HandleDualTouch(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 1)), TouchPhase.Ended);
                }
            }
        }
    }

    public void HandleDualTouch(Vector3 worldPos, Vector3 worldPos2, TouchPhase phase)
    {
        worldPos = new Vector3(worldPos.x, worldPos.y, 0);
        worldPos2 = new Vector3(worldPos2.x, worldPos2.y, 0);

        if (phase == TouchPhase.Began) //If the two fingers begin to touch the screen we use its position to calculate the direction we will rotate to.
        {
            baseDirection = worldPos2 - worldPos;
            baseTransformRot = transform.rotation;
        }
        else if (phase == TouchPhase.Moved) //As the two fingers move across the screen, we calculate its new position to rotate the object that has this script attached.
        {
            currentDirection = worldPos2 - worldPos;

            currentAngle = (GetAngleIgnoreZ(baseDirection, currentDirection) + 360) % 360;

            // Restoring the start rotation before rotating makes the angle absolute from gesture
            // start rather than accumulated per frame.
            transform.rotation = baseTransformRot;
            transform.Rotate(Vector3.forward, currentAngle, Space.World);
        }
    }

    static float GetAngleIgnoreZ(Vector3 v1, Vector3 v2)
    {
        // Sign of the cross product's z: positive when v2 is counterclockwise from v1, and
        // Mathf.Sign gives 1 for zero.
        float sign = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
        return Vector3.Angle(v1, v2) * sign;
    }

    
}
