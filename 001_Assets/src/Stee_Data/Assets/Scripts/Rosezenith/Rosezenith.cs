/*
 * Makes the stem bone lag behind the object's turns. Update eases a rotation toward twice the
 * inverse of each frame's rotation change and applies it on top of the parent bone's rotation.
 */
using UnityEngine;

public class Rosezenith : ObjectBase {

    Transform stem;

    private Quaternion additionalRotation = Quaternion.identity;
    private Quaternion rotationLastFrame = Quaternion.identity;

    private float reactivity = 5f;
    private float multiplier = 2f;

    public override void Init(ObjectData _objectData) {
        base.Init(_objectData);

        stem = transform.Find("rose/roseBaseBone");
    }

    protected override void Update() {
        base.Update();
        Quaternion targetRotation = Quaternion.Inverse(rotationLastFrame) * transform.rotation;

        additionalRotation = Quaternion.Lerp(additionalRotation, Quaternion.Euler(Quaternion.Inverse(targetRotation).eulerAngles * multiplier), reactivity * Time.deltaTime);

        rotationLastFrame = transform.rotation;

        stem.rotation = stem.parent.rotation * additionalRotation;

    }





}
