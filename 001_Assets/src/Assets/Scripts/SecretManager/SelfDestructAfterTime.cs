/*
 * Destroys its GameObject timeToDestruct seconds, 2 by default, after Start.
 */
using UnityEngine;
using System.Collections;

public class SelfDestructAfterTime : MonoBehaviour
{
    [SerializeField]
    private float timeToDestruct = 2f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(timeToDestruct);

        Destroy(gameObject);
    }
}
