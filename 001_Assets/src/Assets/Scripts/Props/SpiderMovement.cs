/*
 * Makes the spider switch between walking and pausing at random intervals, turning at a random
 * rate while it walks. If it gets more than radius away from its start point, it turns back toward
 * it.
 */
using UnityEngine;

// the small spider out of the microscope : it walks and stops, around where it was put
public class SpiderMovement : MonoBehaviour {

    Vector3 basePosition;
    float timer;
    bool walking;
    float turn;

    float speed = 0.4f;
    float radius = 0.5f;

    void Awake() {
        basePosition = transform.localPosition;
    }

    void Update() {
        timer -= Time.deltaTime;
        // Each switch picks a new length of 0.3 to 1.2 s and a turn rate of -120 to 120 degrees
        // per second.
        if (timer <= 0) {
            walking = !walking;
            timer = Random.Range(0.3f, 1.2f);
            turn = Random.Range(-120f, 120f);
        }

        if (!walking) return;

        Vector3 home = transform.parent.TransformPoint(basePosition);
        if (Vector3.Distance(transform.position, home) > radius) {
            // The side of home in local x chooses the turn direction, at 180 degrees per second,
            // until the spider is back within radius.
            turn = Mathf.Sign(transform.InverseTransformPoint(home).x) * 180f;
        }

        transform.Rotate(Vector3.up, turn * Time.deltaTime);
        transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
    }
}
