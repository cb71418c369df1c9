/*
 * Turns touch or mouse drags into rotation of a target transform, emptyTransform. Each frame's
 * turn is bent toward the link that is closest to facing world forward, and this holder's own
 * rotation eases after the target. The holder also owns the displayed object: the Change methods
 * park the current object under the pool and take the next one from R.get.pool.listObjects,
 * carrying its orientation over. lastRotate and angleReswap are read each frame by
 * ObjectBase.Update, which decides when a link is aligned closely enough to call
 * ChangeObjectFromLink. The Freeze and Allow pairs toggle flags checked by Update and
 * GetNearestLinkRotation, and they also switch UI buttons and colliders.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ObjectHolder : MonoBehaviour
{
    /// <summary>
    /// Degrees the holder actually turned during the last Update, after smoothing. ObjectBase uses
    /// it to loosen the link-alignment tolerance while the object is turning.
    /// </summary>
    [HideInInspector]
    public float lastRotate;

    /// <summary>
    /// Target orientation that input rotates directly; the holder itself only follows it through
    /// the Lerp at the end of Update. It is found by name in Init, so Update relies on Init having
    /// run.
    /// </summary>
    public Transform emptyTransform;
    public Vector2 screenRatio;
    public ObjectBase currentObject;
    /// <summary>
    /// Holder rotation at the last object change. ObjectBase enables link switching only once the
    /// holder has turned more than 15 degrees away from it.
    /// </summary>
    public Quaternion angleReswap;
    /// <summary>
    /// When true, no link is snapped toward here and none is switched through in ObjectBase.Update.
    /// </summary>
    public bool noSwitch;
    /// <summary>
    /// Skips rotation input and smoothing in Update, but the touch tracking above that check still
    /// runs.
    /// </summary>
    public bool freezed;

    public bool freezeFocus;

    public bool freezeGoMenu;

    public GameObject tempPrefabPredict;

    private List<Transform> listPredict;
    public AnimationCurve magnet;
    private float influence;

    // GESTION DE CLICK N DRAG //
    public float maxRangle = 30f;
    /// <summary>
    /// Snapping happens only while the nearest link needs less than maxRangle degrees to face
    /// forward. minRangle is where the catch cone starts shrinking from catchAngleAtMin toward
    /// catchAngleAtMax.
    /// </summary>
    public float minRangle = 10;
    public float catchAngleAtMax = 10;
    public float catchAngleAtMin = 30;

    [HideInInspector]
    public float sensitivity = 1;
    public float rotationSpeed = 1.8f;
    public float reactivite = 30f;
    public float friction = 6f;

    private Vector2 oldTouchPos;
    private Vector2 oldMousePos;

    private Vector2 fingerAxis = Vector3.zero;
    private Vector2 computedRotationAxis = Vector3.right;
    private Vector2 projectionIdeal = Vector3.right;

    /// <summary>
    /// Tracks the press edge so that the AudioTween kill fires once on press and once on release,
    /// not every frame.
    /// </summary>
    private bool hasStartedClick = false;

    public bool verticalRotationLocked = true;

    /// <summary>
    /// Set while two or more fingers are down, so that on returning to one finger the start
    /// position is re-recorded rather than reused.
    /// </summary>
    private bool inDualTouch = false;

    /// <summary>
    /// Per-frame finger movement in world units, computed as old minus new. It is zero on the first
    /// frame of a touch, when the finger did not move, and when there is no single touch.
    /// </summary>
    [HideInInspector]
    public Vector2 deltaTouch = Vector2.zero;
    [HideInInspector]
    public Vector2 deltaMouse = Vector2.zero;

    [HideInInspector]
    public float mobileRotationSpeed = 26;

    /// <summary>
    /// Places the "Title" object with no previous rotation and records the starting reference for
    /// angleReswap.
    /// </summary>
    public void Init()
    {
        emptyTransform = GameObject.Find("EmptyTransform").GetComponent<Transform>();

        ResetScreenRatio();

        SetObject(R.get.getID["Title"], new Vector3(0,0,0), Quaternion.identity);
        currentObject.PlayLoopClip();

        angleReswap = transform.rotation;
        hasStartedClick = false;

        if (!R.get.mobile)
            transform.localPosition = new Vector3(transform.localPosition.x, (float)-0.2f, transform.localPosition.z);
    }

    public void ResetScreenRatio()
    {
        // Ratios against portrait reference sizes on mobile and landscape reference sizes on
        // desktop; they scale drag rotation in ToActualRotation.
        if (R.get.mobile)
        {
            screenRatio.x = 720f / Screen.width;
            screenRatio.y = 1280f / Screen.height;
        }
        else
        {
            screenRatio.x = 1280f / Screen.width;
            screenRatio.y = 720f / Screen.height;
            // Desktop clamps to 0.65..0.9: width 1920 gives 0.667, which stays, while width 1280
            // gives 1.0, which becomes 0.9. The next line derives y from the clamped x, so both
            // components end up equal.
            screenRatio.x = Mathf.Max(Mathf.Min(screenRatio.x, 0.9f), 0.65f);
            screenRatio.y = Mathf.Max(Mathf.Min(screenRatio.x, 0.9f), 0.65f);
        }
    }

    void Update()
    {
        // TOUCH DEV //

      if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount > 1) // Detect Two Fingers
                inDualTouch = true;
            
            if (Input.touchCount == 1) // 1 Finger
            {
                Touch touch = Input.touches[0];
                // Re-anchoring here keeps the stale position from a two-finger phase out of the
                // next delta.
                if (touch.phase == TouchPhase.Began || inDualTouch) // record initial positions (for raw delta's)
                {
                    inDualTouch = false;
                    oldTouchPos = Camera.main.ScreenToWorldPoint(touch.position);
                }
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) // Move and Still are valid
                {
                    deltaTouch = oldTouchPos - new Vector2(Camera.main.ScreenToWorldPoint(touch.position).x,Camera.main.ScreenToWorldPoint(touch.position).y); // calc deltas
                    oldTouchPos = Camera.main.ScreenToWorldPoint(touch.position); // save new position
                }
                else
                    deltaTouch = Vector2.zero;
            }
            else
                deltaTouch = Vector2.zero;
            
        }
        
        // While freezed, neither emptyTransform nor the holder rotation changes, and lastRotate
        // keeps its last value.
        if (freezed)
            return;

        Vector3 rotationAxis = Vector3.zero;

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (deltaTouch != Vector2.zero)
            {
                // Horizontal drags turn around world Y; vertical drags turn around world X only
                // when verticalRotationLocked is false.
                rotationAxis += Vector3.up * deltaTouch.x * sensitivity;
                if (!verticalRotationLocked)
                {
                    rotationAxis += Vector3.left * deltaTouch.y * sensitivity;
                }
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                if (!hasStartedClick)
                {
                    DOTween.Kill("AudioTween");
                    hasStartedClick = true;
                }
                
                if (Input.GetAxis("Mouse X") != 0 && Input.GetMouseButton(0))
                {
                    // The sign here is opposite to the touch path, whose delta is old minus new
                    // rather than an axis reading of the movement.
                    rotationAxis += Vector3.down * Input.GetAxis("Mouse X") * sensitivity;
                }

                if (Input.GetAxis("Mouse Y") != 0 && Input.GetMouseButton(0) && !verticalRotationLocked)
                {
                    rotationAxis += Vector3.right * Input.GetAxis("Mouse Y") * sensitivity;
                }
            }
            else
            {
                if (hasStartedClick)
                {
                    DOTween.Kill("AudioTween");
                    hasStartedClick = false;
                }
            }

        }
        
        Quaternion actualRotation;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            actualRotation = ToActualRotation(rotationAxis);
        }
        else
        {
            actualRotation = ToActualRotation(rotationAxis);
        }
        

        Quaternion nearestLinkRotation = GetNearestLinkRotation();
        
        Vector3 axe; Vector3 snapAxe;
        float angle; float snapAngle;
        // ToAngleAxis gives an angle of 0 for identity, so a frame with no input, or no eligible
        // link, skips the snap block.
        actualRotation.ToAngleAxis(out angle, out axe);
        nearestLinkRotation.ToAngleAxis(out snapAngle, out snapAxe);
        float arange;
        if(angle > 0 && snapAngle > 0)
        {
            // The catch cone narrows as the link gets farther away. With the defaults, snapAngle
            // 25 gives t = (25-10)/30 = 0.5 and arange 20 degrees; snapAngle 10 or less gives 30.
            arange = Mathf.Lerp(catchAngleAtMin, catchAngleAtMax, Mathf.Clamp01((snapAngle - minRangle) / maxRangle));
            // If this frame's turn axis lies within arange of the axis that would bring the link
            // to face forward, the turn is redirected onto that axis with its magnitude kept, so
            // drags drift the link into alignment.
            if (snapAngle < maxRangle && Vector3.Angle(axe, snapAxe) < arange)
            {
                axe = snapAxe;
            }
            actualRotation = Quaternion.AngleAxis(angle, axe);
        }

        // Input is premultiplied onto the target, so it turns around world axes.
        RotateEmpty(actualRotation);

        //ROTATION PREDICTION 
        Quaternion _temp = transform.rotation;
        // The factor is about 0.133 at 60 fps, covering roughly 13% of the remaining gap each
        // frame; the clamp makes very long frames jump the whole way.
        transform.rotation = Quaternion.Lerp(
            transform.rotation,
            emptyTransform.rotation,
            Mathf.Clamp01(Time.deltaTime * 8f)
        );

        lastRotate = Quaternion.Angle(_temp, transform.rotation);

    }

    /// <summary>
    /// Returns the rotation that turns the most forward-facing eligible link onto world forward. It
    /// returns identity when the object has not enabled reswap, when noSwitch is set, or when no
    /// link has okSwitch.
    /// </summary>
    Quaternion GetNearestLinkRotation()
    {
        Vector3 nearestDirection = Vector3.forward;
        float minAngle = float.PositiveInfinity;
        float currentAngle;
        int i;

        if (currentObject.okReswap)
        {
            for (i = 0; i < currentObject.listLinks.Count; i++)
            {
                if (!noSwitch && currentObject.listLinks[i].okSwitch)
                {
                    currentAngle = Vector3.Angle(currentObject.listLinks[i].transform.forward, Vector3.forward);
                    if (currentAngle < minAngle)
                    {
                        minAngle = currentAngle;
                        nearestDirection = currentObject.listLinks[i].transform.forward;
                    }
                }
            }
        }

        Quaternion comingRotation = Quaternion.FromToRotation(nearestDirection, Vector3.forward);

        return comingRotation;
    }

    /// <summary>
    /// Scales each axis component by a screen ratio and then by the platform speed, then builds an
    /// Euler rotation in degrees. On desktop, Mouse X 1 with sensitivity 1, ratio 0.667 and speed
    /// 1.8 gives y = -1 * 0.667 * 1.8 = -1.2 degrees this frame.
    /// </summary>
    Quaternion ToActualRotation(Vector3 rotation)
    {
        // R.get.mobile picks the ratio pair here, while the speed below is picked from
        // Application.platform, so the two checks are independent.
        if (R.get.mobile)
        {
            rotation.y = rotation.y * screenRatio.x;
            rotation.x = rotation.x * screenRatio.y;
        }
        else
        {
            rotation.y = rotation.y * screenRatio.x;
            rotation.x = rotation.x * screenRatio.x;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            rotation.y = rotation.y * mobileRotationSpeed;
            rotation.x = rotation.x * mobileRotationSpeed;
        }
        else
        {
            rotation.y = rotation.y * rotationSpeed;
            rotation.x = rotation.x * rotationSpeed;
        }
        return Quaternion.Euler(rotation);
    }

    void RotateEmpty(Quaternion rotation)
    {
        emptyTransform.rotation = rotation * emptyTransform.rotation;
    }

    public void ChangeObjectFromLink(LinkSwitch link)
    {
        // The link's world rotation is read before RemoveObject resets the old object's rotation,
        // which also moves the links parented to it.
        Quaternion previousObjectRotation = link.transform.rotation;

        // Visited history records the object being left, except while browsing in the viewer.
        if (!R.get.inViewer)
            R.get.map.SetLastVisitedObject(currentObject.id);

        RemoveObject();

        SetObject(link, previousObjectRotation);

        // The switch leaves the holder's rotation unchanged, so storing it makes the new object
        // wait until the holder turns 15 degrees before it can switch.
        angleReswap = transform.rotation;
    }

    public void ChangeObject(int _idNextObject, Vector3 angleDestination)
    {
        Quaternion previousObjectRotation = currentObject.transform.rotation;

        RemoveObject();

        SetObject(_idNextObject, angleDestination, previousObjectRotation);

        angleReswap = transform.rotation;
    }

    public void ChangeObjectFromLoading(int _idNextObject, Vector3 angleDestination)
    {
        Quaternion previousObjectRotation = currentObject.transform.rotation;

        // In this path, neither removal nor placement calls the object's lifecycle hooks, touches
        // its audio or changes its enabled flag.
        RemoveObjectFromLoading();

        SetObjectFromLoading(_idNextObject, angleDestination, previousObjectRotation);

        angleReswap = transform.rotation;
    }

    /// <summary>
    /// Removes quietly, like the loading path, but places with the full SetObject, so the arriving
    /// object gets OnStart, enabling and audio.
    /// </summary>
    public void ChangeObjectEndLoading(int _idNextObject, Vector3 angleDestination)
    {
        Quaternion previousObjectRotation = currentObject.transform.rotation;

        RemoveObjectFromLoading();
        SetObject(_idNextObject, angleDestination, previousObjectRotation);

        angleReswap = transform.rotation;
    }

    public void ChangeObjectAndResetRotation(int _idNextObject)
    {
        RemoveObject();

        SetObject(_idNextObject, new Vector3(0,0,0), Quaternion.identity);

        // Zeroes the object's rotation and the holder's. ForceRotation also sets emptyTransform;
        // without that, Update would ease the holder back to the old target.
        currentObject.transform.localRotation = Quaternion.identity;
        ForceRotation(new Vector3(0f,0f,0f));
        angleReswap = transform.rotation;
    }

    public void ChangeObjectFromShortcut(int _idNextObject)
    {
        RemoveObject();

        // Same as ChangeObjectAndResetRotation, except that placement plays neither the entry clip
        // nor the loop clip.
        SetObjectFromShortcut(_idNextObject, new Vector3(0, 0, 0), Quaternion.identity);
        
        currentObject.transform.localRotation = Quaternion.identity;
        ForceRotation(new Vector3(0f, 0f, 0f));

        angleReswap = transform.rotation;
    }

    public void RemoveObject()
    {
        // OnRemoveBeforeSwitch runs while the object is still under the holder with its current
        // rotation.
        currentObject.OnRemoveBeforeSwitch();
        // Parks the object under the pool, 8 units apart by id (id 3 sits at y = -24). It is
        // disabled at the end so its Update stops checking links.
        currentObject.transform.parent = R.get.pool.transform;
        currentObject.transform.localPosition = new Vector3(0, (-8) * currentObject.id, 0);
        currentObject.transform.rotation = Quaternion.identity;
        currentObject.StopLoopClip();
        currentObject.OnRemove();
        currentObject.enabled = false;
    }

    public void RemoveObjectFromLoading()
    {
        currentObject.transform.parent = R.get.pool.transform;
        currentObject.transform.localPosition = new Vector3(0, (-8) * currentObject.id, 0);
        currentObject.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Multiplies the pooled object's current rotation by the previous link rotation times the
    /// inverse of the destination Euler angles. Setting transform.parent afterwards keeps this
    /// world rotation, and only the local position is then zeroed.
    /// </summary>
    public void SetObject(LinkSwitch link, Quaternion currentLinkRotation)
    {
        currentObject = R.get.pool.listObjects[link.objectDestination];

        Quaternion rotationBaseLink = Quaternion.Inverse(Quaternion.Euler(link.angleDestination));
        Quaternion rotationToApplyPreviousLink = (currentLinkRotation * rotationBaseLink);
        currentObject.transform.rotation *= rotationToApplyPreviousLink;

        currentObject.transform.parent = transform;
        currentObject.transform.localPosition = new Vector3(0, 0, 0);
        currentObject.OnStart();
        currentObject.enabled = true;
       
        currentObject.PlayEntryClip();
        
        // Loop audio is skipped while the event manager's onSnake is set; the entry clip still
        // plays.
        if (!R.get.eventManager.onSnake)
            currentObject.PlayLoopClip();

        if (R.get.inViewer)
            R.get.menuViewer.UpdateView();
    }

    public void SetObject(int _idNextObject, Vector3 angleDest, Quaternion previousObjectRotation)
    {
        currentObject = R.get.pool.listObjects[_idNextObject];

        Quaternion rotationBaseLink = Quaternion.Inverse(Quaternion.Euler(angleDest));
        Quaternion rotationToApplyPreviousLink = (previousObjectRotation * rotationBaseLink);
        currentObject.transform.rotation *= rotationToApplyPreviousLink;

        currentObject.transform.parent = transform;
        currentObject.transform.localPosition = new Vector3(0, 0, 0);
        currentObject.OnStart();
        currentObject.enabled = true;
        
        currentObject.PlayEntryClip();

       if (!R.get.eventManager.onSnake)
            currentObject.PlayLoopClip();
        
        if (R.get.inViewer)
            R.get.menuViewer.UpdateView();
    }

    public void SetObjectFromShortcut(int _idNextObject, Vector3 angleDest, Quaternion previousObjectRotation)
    {
        currentObject = R.get.pool.listObjects[_idNextObject];

        Quaternion rotationBaseLink = Quaternion.Inverse(Quaternion.Euler(angleDest));
        Quaternion rotationToApplyPreviousLink = (previousObjectRotation * rotationBaseLink);
        currentObject.transform.rotation *= rotationToApplyPreviousLink;

        currentObject.transform.parent = transform;
        currentObject.transform.localPosition = new Vector3(0, 0, 0);
        currentObject.OnStart();
        currentObject.enabled = true;

        // Le Shortcut ne se joue pas quand on passe sur l'objet //

        if (R.get.inViewer)
            R.get.menuViewer.UpdateView();
    }

    public void SetObjectFromLoading(int _idNextObject, Vector3 angleDest, Quaternion previousObjectRotation)
    {
        currentObject = R.get.pool.listObjects[_idNextObject];

        Quaternion rotationBaseLink = Quaternion.Inverse(Quaternion.Euler(angleDest));
        Quaternion rotationToApplyPreviousLink = (previousObjectRotation * rotationBaseLink);
        currentObject.transform.rotation *= rotationToApplyPreviousLink;

        currentObject.transform.parent = transform;
        currentObject.transform.localPosition = new Vector3(0, 0, 0);
    }


    /// <summary>
    /// Sets the target and the holder together, so there is no easing between them.
    /// </summary>
    public void ForceRotation(Vector3 forcedRotation)
    {
        emptyTransform.rotation = Quaternion.Euler(forcedRotation);
        transform.localRotation = Quaternion.Euler(forcedRotation);
    }

    public void AllowSwitch()
    {
        noSwitch = false;
    }

    public void FreezeSwitch()
    {
        noSwitch = true;
    }

    public void FreezeRotation()
    {
        freezed = true;
    }

    public void AllowRotation()
    {
        freezed = false;
    }

    /// <summary>
    /// Locks the focus button and disables the focus collider; AllowFocus reverses both.
    /// </summary>
    public void FreezeFocus()
    {
        freezeFocus = true;
        R.get.uiManager.FreezeFocusButton();
        R.get.eventManager.DeactivateColliderFocus();
    }

    public void AllowFocus()
    {
        freezeFocus = false;
        R.get.uiManager.AllowFocusButton();
        // The focus collider comes back only if the object is still in focus mode.
        if (currentObject.onFocus)
            R.get.eventManager.ActivateColliderFocus();
    }

    public void FreezeGoMenu()
    {
        freezeGoMenu = true;
        R.get.uiManager.FreezeMapButton();
    }

    public void AllowGoMenu()
    {
        freezeGoMenu = false;
        R.get.uiManager.AllowMapButton();
    }
}
