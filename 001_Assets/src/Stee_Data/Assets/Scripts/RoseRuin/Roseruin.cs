/*
 * Makes loose petals and three spinner transforms react to the object being turned. Each frame,
 * Update measures the rotation since the last frame, exaggerates it and smooths it into
 * additionalRotation. It also adds the exaggerated angle to a counter that frees the next petal
 * each time the counter passes 1060. The spinners turn only once a petal is free. Petals are
 * disabled from Init until OnStart, and again after OnRemove.
 */
using System.Collections.Generic;
using UnityEngine;

public class Roseruin : ObjectBase {

    AudioSource interactionClip;

    [SerializeField]
    private float maxRotationSpeed = 700f;
    [SerializeField]
    private float extraRotation = 30f;

    private List<Transform> spinners = new List<Transform>();

    private Quaternion additionalRotation = Quaternion.identity;
    private Quaternion rotationLastFrame = Quaternion.identity;

    private float reactivity = 0.5f;
    private float multiplier = 5f;

    private int current;

    private roseFreePetal[] actualPetals;
    private int nbPetalsDetached = 0;
    private float detachTimer = 0f;
    private float angleBtwnDetaches = 1060f;
    public float deltaAngle;
    public override void Init(ObjectData _objectData) {
        base.Init(_objectData);

        //FX
        interactionClip = R.get.sound.Get(name, 3);

        current = 0;

        for (int i = 0; i < 3; i++) {
            spinners.Add(transform.Find("centerFlyingPetals").GetChild(i));
        }

        actualPetals = GetComponentsInChildren<roseFreePetal>();
        for (int i = 0; i < actualPetals.Length; i++) {
            actualPetals[i].Ini();
            actualPetals[i].enabled = false;
        }
    }

    protected override void Update() {
        base.Update();

        //calculating additional rotation from previous to current rotation
        Quaternion targetRotation = Quaternion.Inverse(rotationLastFrame) * transform.rotation;
        // Euler angles come back in 0..360, but multiplying by a whole number keeps them right
        // modulo 360. For example, a -1° yaw reads 359, becomes 1795, and Euler treats that as
        // -5°.
        targetRotation = Quaternion.Euler(targetRotation.eulerAngles * multiplier);
        //slowly interpolating to it (for smooth transition)
        additionalRotation = Quaternion.Lerp(additionalRotation, targetRotation, Time.deltaTime * reactivity);
        //some magic, applying rotation speed limit if too high

        if (Quaternion.Angle(Quaternion.identity, additionalRotation) / Time.deltaTime > maxRotationSpeed) {
            float _angle;
            Vector3 _axis;
            additionalRotation.ToAngleAxis(out _angle, out _axis);
            additionalRotation = Quaternion.AngleAxis(Mathf.Clamp(_angle, -maxRotationSpeed * Time.deltaTime, maxRotationSpeed * Time.deltaTime), _axis);
        }
        deltaAngle = Quaternion.Angle(Quaternion.identity, additionalRotation);
        //saving current rotation for next frame
        rotationLastFrame = transform.rotation;

        if (nbPetalsDetached < actualPetals.Length) {
            // Counts the unsmoothed, multiplied angle, so a single-axis turn frees one petal per
            // 1060 / 5 = 212° of object rotation. Petals are freed in GetComponentsInChildren
            // order.
            detachTimer += Quaternion.Angle(Quaternion.identity, targetRotation);
            if (detachTimer > angleBtwnDetaches) {
                actualPetals[nbPetalsDetached].free();
                nbPetalsDetached++;
                detachTimer = 0f;
            }
        }

        if (nbPetalsDetached > 0) {
            for (int i = 0; i < spinners.Count; i++) {
                // With three spinners, spinner i turns 10, 20 or 30° per frame about its up axis,
                // plus the smoothed rotation scaled by 1, 1.17 or 1.33.
                spinners[i].localRotation = spinners[i].localRotation * Quaternion.AngleAxis(extraRotation * ((i + 1f) / spinners.Count), Vector3.up) * Quaternion.SlerpUnclamped(Quaternion.identity, additionalRotation, 1f + i / 3f * 0.5f);
            }
        }



    }

    public override void OnStart() {
        base.OnStart();
        for (int i = 0; i < actualPetals.Length; i++) {
            actualPetals[i].enabled = true;
        }
    }

    public override void OnRemove() {
        base.OnRemove();
        for (int i = 0; i < actualPetals.Length; i++) {
            actualPetals[i].enabled = false;
        }
    }

}
