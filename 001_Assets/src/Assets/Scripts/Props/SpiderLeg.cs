using UnityEngine;

// a leg of the small spider : it swings while the spider is awake
public class SpiderLeg : MonoBehaviour {

    Quaternion baseRotation;
    float phase;

    float speed = 14f;
    float amplitude = 20f;

    void Awake() {
        baseRotation = transform.localRotation;
        phase = Random.Range(0f, 2 * Mathf.PI);
    }

    void Update() {
        transform.localRotation = baseRotation * Quaternion.AngleAxis(Mathf.Sin(Time.time * speed + phase) * amplitude, Vector3.up);
    }
}
