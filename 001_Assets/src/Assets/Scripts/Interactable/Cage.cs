/*
 * Cage holds a set of moths inside an intact mesh. The first click swaps in the broken mesh, blows
 * its fragments apart with physics, records the Moths secret and lets the moths fly off for five
 * seconds. The broken flag is set once in OnClick and never cleared here, and it decides what
 * OnStart, GoMap, LeaveMap and the hover cursor do. Init has to run before anything else, because
 * it finds the named children and builds the moth and fragment lists from them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cage : ObjectBase
{
    private List<MothMovement> listMoth;
    private List<Rigidbody> listGibs;
    private Transform mothCont;
    private GameObject initCage;
    private GameObject brokenCage;
    private GameObject gibs;
    private bool broken;

    //!AUDIO
    private AudioSource interactionClip;

    public override void Init(ObjectData _objectData)
    {
        base.Init(_objectData);

        initCage = transform.Find("init").gameObject;
        brokenCage = transform.Find("broken").gameObject;
        gibs = transform.Find("gibs").gameObject;

        mothCont = transform.Find("mothCont");
        initCage.SetActive(true);
        brokenCage.SetActive(false);
        broken = false;

        listMoth = new List<MothMovement>();
        // Moths and fragments are gathered once here, in child order, and later methods only walk
        // these lists.
        for (int i=0; i<mothCont.childCount; i++)
        {
            listMoth.Add(mothCont.GetChild(i).GetComponent<MothMovement>());
        }

        listGibs = new List<Rigidbody>();
        for (int i = 0; i < gibs.transform.childCount; i++)
        {
            listGibs.Add(gibs.transform.GetChild(i).GetComponent<Rigidbody>());
        }

        //! AUDIO
        interactionClip = R.get.sound.Get(name, 3);
    }

    override public void OnStart()
    {
        base.OnStart();

        if (!broken)
        {
            for (int i = 0; i < listMoth.Count; i++)
            {
                listMoth[i].gameObject.SetActive(true);
                listMoth[i].Init();
                listMoth[i].StartFlying();
            }
        }

    }

    override protected void OnClick()
    {
        base.OnClick();

        if (!broken)
        {
            R.get.eventManager.FadeColorBackground();

            initCage.SetActive(false);
            brokenCage.SetActive(true);
            gibs.SetActive(true);
            broken = true;

            //! AUDIO
            interactionClip.Play();
            
            for (int i = 0; i < listGibs.Count; i++)
            {
                // Each fragment is unparented and made non-kinematic so the cage's transform no
                // longer carries it. The explosion centre (0.7, 0.4, 0) is a world position with
                // radius 10, so the push each piece gets depends on where it sits relative to that
                // point.
                listGibs[i].transform.parent = null;
                listGibs[i].isKinematic = false;
                listGibs[i].AddExplosionForce(300, new Vector3(0.7f, 0.4f, 0), 10, 1f);
                listGibs[i].AddTorque(new Vector3(70, 20, 35));
                listGibs[i].GetComponent<CageFragment>().Jettison();
            }

            // The Moths secret is only raised from 0 to 1, and any other stored value is left
            // alone.
            if (R.get.saveManager.listSecrets["Moths"] == 0)
            {
                R.get.saveManager.UpdateSecret("Moths", 1);
            }

            StartCoroutine("SetFree");
        }
    }

    override public void OnRemove()
    {
        base.OnRemove();
        if (broken)
        {
            gibs.SetActive(false);
        }

    }

    override public void GoMap()
    {
        base.GoMap();
        if (broken)
        {

            for (int i = 0; i < listGibs.Count; i++)
            {
                // A destroyed fragment compares as false in Unity and is skipped. Clearing the
                // list afterwards means later GoMap calls do nothing for fragments.
                if (listGibs[i])
                {
                    listGibs[i].GetComponent<CageFragment>().JettisonImmediate();
                }

            }

            listGibs.Clear();
        }
        else
        {
            for (int i = 0; i < listMoth.Count; i++)
            {
                listMoth[i].Hide();
            }
        }

    }

    override public void LeaveMap()
    {
        base.LeaveMap();
        if (broken)
        {
        }
        else
        {
            for (int i = 0; i < listMoth.Count; i++)
            {
                listMoth[i].Show();
            }
        }

    }

    IEnumerator SetFree()
    {
        // Moths are detached so they can leave the cage. After five seconds they are reattached,
        // reset and hidden, and OnStart will not bring them back because broken stays true.
        for (int i = 0; i < listMoth.Count; i++)
        {
            listMoth[i].transform.parent = null;
            listMoth[i].flyingAway = true;
        }
        yield return new WaitForSeconds(5f);
        for (int i = 0; i < listMoth.Count; i++)
        {
            listMoth[i].transform.parent = mothCont;
            listMoth[i].Reset();
            listMoth[i].gameObject.SetActive(false);
        }
    }

    override protected void MouseEnter()
    {
        if (!broken)
        {
            R.get.SetCursorClick();
        }

    }
    override protected void MouseExit()
    {
        R.get.SetCursorNormal();
    }
}
