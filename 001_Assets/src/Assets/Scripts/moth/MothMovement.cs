/*
 * Drives a moth's jittery flight. An initializer picks a home point and a set of target points,
 * then Move runs as a coroutine that restarts itself, steering toward a random target for 0.1 to
 * 0.25 seconds each time. Init scatters seven targets around the starting local position.
 * InitStreetlight puts the moth 7 to 9 units left or right of zero and clusters four targets
 * around a point 2.5 to 3.6 units from the parent origin. Setting flyingAway switches to
 * world-space steps toward targets offset by flyPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MothMovement : MonoBehaviour
{
    Vector3 initPosition;
    Vector2 flyPosition;
    List<Vector3> listAltPosition;
    Vector3 currentDirection;

    float radius = 0.65f;
    float timeMoveMin = 0.1f;
    float timeMoveMax = 0.25f;
    float speed = 2.8f;

    [HideInInspector]
    public bool flyingAway;

    #region public
    public void Init()
    {
        // player initial position
        initPosition = transform.localPosition;
        // goal when they get too close from player : fly away
        float angle = Random.Range(0f, 6.28f);
        // A random direction on the XY plane scaled to 12 units, so an angle of 0 gives (0, 12).
        // It offsets the targets once flyingAway is set.
        flyPosition = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 12;
        // estimated alternatives positions when next when starting
        listAltPosition = new List<Vector3>();
        // 7 possible alternative positions
        for (int i = 0; i < 7; ++i)
        {
            listAltPosition.Add(initPosition + Random.insideUnitSphere * radius);
        }
        // initial fly goal
        currentDirection = GetNewDirection();
    }

    public void InitStreetlight()
    {
        initPosition = new Vector3((Random.Range(7f, 9f)) * U.RandomSign(), Random.Range(-4f, 4f), 0);
        transform.localPosition = initPosition;
        flyPosition = initPosition;
        // estimated alternatives positions when next when starting
        listAltPosition = new List<Vector3>();

        // 4 possible alternative positions
        listAltPosition.Add(Vector3.zero + Random.onUnitSphere * Random.Range(2.5f, 3.6f));

        listAltPosition.Add(listAltPosition[0] + Random.insideUnitSphere * 0.7f);
        listAltPosition.Add(listAltPosition[0] + Random.insideUnitSphere * 0.7f);
        listAltPosition.Add(listAltPosition[0] + Random.insideUnitSphere * 0.7f);
    }
    #endregion

    #region private
    Vector3 GetNewDirection()
    {
        if (!flyingAway)
        {
            Vector3 norm = listAltPosition[Random.Range(0, listAltPosition.Count)] - transform.localPosition;
            return norm.normalized;
        }
        // While fleeing, the target is shifted by flyPosition and compared with the world
        // position, then jittered by up to 0.7 so the path wobbles.
        Vector3 normFlyaway = listAltPosition[Random.Range(0, listAltPosition.Count)] + (Vector3)flyPosition - transform.position;
        return normFlyaway.normalized + Random.insideUnitSphere * 0.7f;
    }
    #endregion
    public void StartFlying()
    {
        StopAllCoroutines();
        StartCoroutine("Move");
    }

    public IEnumerator Move()
    {
        float timeStart = Time.time;
        float timer = Random.Range(timeMoveMin, timeMoveMax);
        Vector3 nextDirection = GetNewDirection();
        Vector3 lastPosition = transform.position;

        while (Time.time - timeStart < timer)
        {
            // A factor of 10 times deltaTime blends toward the new heading. At 60 fps about a
            // sixth of the gap closes each frame, which gives curved turns.
            currentDirection = Vector3.Lerp(currentDirection, nextDirection, 10 * Time.deltaTime);

            if (!flyingAway)
            {
                // The direction is in parent space, so it is converted to world space before
                // translating. Speed varies from 70 to 130 percent each frame.
                transform.Translate(transform.parent.TransformDirection(currentDirection) * speed * Time.deltaTime * Random.Range(0.7f, 1.3f), Space.World);
            }
            else
            {
                transform.position = lastPosition + currentDirection * speed * Time.deltaTime * Random.Range(0.7f, 1.3f);
                lastPosition = transform.position;
            }

            yield return null;

        }
        // restart
        StartCoroutine("Move");
    }

    public void Reset()
    {
        StopAllCoroutines();
        transform.localPosition = initPosition;
        transform.localRotation = Quaternion.identity;
        flyingAway = false;
    }

    public void Hide()
    {
        transform.GetComponent<ParticleSystem>().enableEmission = false;
    }

    public void Show()
    {
        transform.GetComponent<ParticleSystem>().enableEmission = true;
    }
}
