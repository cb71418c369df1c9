/*
 * Builds a spiral of spinning objects copied from objsScr and, while active, keeps it flowing:
 * items grow outward and the largest is recycled as a new item at the centre. Init must run before
 * Activate or StartEnding, because Update and setNextItem work on the objs list it fills. ending
 * blows the spiral up; its tween then calls turnoff, which hides the spiral, shows songCredits and
 * schedules GoTitleFromEnding.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsSpiral : MonoBehaviour {

	public Transform[] objsScr;

	List<Transform> objs = new List<Transform>();

	int nbObjPerArm = 24;
	float nbSpins = 2;

    float addScale;

	float globalRotation = -15f;

	int index;

	public bool active;
	bool end;

	public Text songCredits;

	public void Init () {
		// Shuffles objsScr in place with Fisher-Yates, so the item order differs per run and the
		// array itself is reordered.
		ShuffleArray(objsScr);

		for (int i = 0; i < nbObjPerArm; i++) {
			float ratio = (float)i/(float)nbObjPerArm;

			// Each item gets an empty holder at the spiral centre, so scaling the holder also
			// moves its child toward or away from the centre.
			GameObject go = new GameObject();
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;

			// The angle is 2·nbSpins·π·ratio at radius 10, 6 units back. For i=6, ratio is .25 and
			// the angle is π, which gives the offset (0,-10,-6).
			Transform t = Instantiate(  objsScr[index].transform,
                                        transform.position +
                                            -6*Vector3.forward +
                                            Mathf.Sin( nbSpins * 2 * Mathf.PI * ratio)*10*Vector3.right +
                                            Mathf.Cos( nbSpins * 2 * Mathf.PI * ratio)*10*Vector3.up,
                                        Quaternion.identity,
                                        go.transform
                                    );

			if (t.GetComponent<ObjectBase>() != null) {
				t.GetComponent<ObjectBase>().enabled = false;
			}

			t.Rotate(Vector3.one * 360f * ratio);

			// Holder 0 has scale 1 and holder 23 has scale 1/24.
			go.transform.localScale = Vector3.one * (1f - ratio);

			objs.Add(go.transform);

            if (index < objsScr.Length - 1) {
                index++;
            } else {
                index = 0;
            }
        }

		addScale = -1f/(float)nbObjPerArm;

		transform.localScale = Vector3.zero;
		transform.localPosition = Vector3.right * 50f;
	}

    public void StartEnding ()
    {
        Activate(true);
        FindObjectOfType<CreditsText>().Activate(true);
    }

	private void Update () {
		if (active) {
			// At .05 per second, addScale climbs the 1/24 from its start to 0 in about .83 s; then
			// the first holder is recycled and addScale resets. Holder i has scale
			// addScale+1-i/24, so after the shift the old second holder keeps its scale of 23/24
			// and the recycled one starts at 0, which makes the loop seamless.
			addScale += Time.deltaTime *.05f;
			if (addScale >= 0 && !end) {
				setNextItem();
				addScale = -1f/(float)nbObjPerArm;
			}
			
			for (int i = 0; i < objs.Count; i++) {
				float ratio = (float)i/(float)objs.Count;
                objs[i].GetChild(0).Rotate(Vector3.one * 60 * Time.deltaTime);
                objs[i].localScale = Vector3.one * (addScale + 1f - ratio);
			}

			transform.Rotate(Vector3.forward, Time.deltaTime * globalRotation, Space.World);
		}
	}

	void setNextItem () {
		Transform t = objs[0];
		Transform child = t.GetChild(0);

		// Replaces the holder's child with the next prefab at the same pose, then moves the holder
		// to the end of the list.
		Transform child2 = Instantiate(objsScr[index].transform, child.position, child.rotation, t);

		if (child2.GetComponent<ObjectBase>() != null) {
			child2.GetComponent<ObjectBase>().enabled = false;
		}

		Destroy(child.gameObject);
		objs.RemoveAt(0);
		objs.Add(t);

        if (index < objsScr.Length-1) {
            index++;
        } else {
            index = 0;
        }
	}

	void ShuffleArray<T> (T[] arr) {
        for (int i = arr.Length - 1; i > 0; i--) {
            int r = UnityEngine.Random.Range(0, i + 1);
            T tmp = arr[i];
            arr[i] = arr[r];
            arr[r] = tmp;
        }
    }

	public void Activate (bool yes) {
		active = yes;
		if (yes) {
			transform.DOScale(Vector3.one, 6f).SetEase(Ease.InOutSine);
			transform.localPosition = Vector3.forward * 3.5f;
		} else {
			transform.localScale = Vector3.zero;
			transform.localPosition = Vector3.right * 50f;
		}
	}

	public void ending () {
		end = true;
		// Setting end stops Update from recycling items while the spiral grows 100-fold over 4 s.
		transform.DOScale(transform.localScale * 100, 4).SetEase(Ease.InQuad).OnComplete(turnoff);
	}

	void turnoff () {
		Activate(false);
		// Clears end so that a later activation recycles items again.
		end = false;
	
        R.get.sound.FadeLoopOut(R.get.sound.loopSnake);
        songCredits.enabled = true;
        DOVirtual.DelayedCall(5f, HideSongCredits);
        DOVirtual.DelayedCall(6f, R.get.GoTitleFromEnding);
    }

    void HideSongCredits () {
        songCredits.enabled = false;
    }
}
