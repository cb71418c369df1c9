/*
 * Controls a switch object that points toward a destination map object, showing a body mesh, two
 * arrow meshes and an icon copied from that destination. Init must run first: it sets the rotation
 * and destination data, caches the child renderers by index (children 0, 2 and 3) and the
 * HolderIcon, and leaves the line hidden with the normal material. Show, Hide and ShowHide change
 * visibility, finding the destination by name under the map's object holder through R.get.getName.
 * Activate and Deactivate flip okSwitch and swap the line between the solid and dotted materials.
 */
using UnityEngine;

public class LinkSwitch : MonoBehaviour
{
    [HideInInspector]
    public int objectDestination;
    [HideInInspector]
    public Vector3 angleDestination;
    [HideInInspector]
    public bool okSwitch;
    [HideInInspector]
    public int id;

    MeshRenderer iconMesh;
    Transform icon;
    LineRenderer line;
    MeshRenderer mesh;
    MeshRenderer meshArrow1;
    MeshRenderer meshArrow2;
    public Material matNormal;
    public Material matDot;

    public LinkSwitch Init(Vector3 _angleSwitch, int _objectDestination, Vector3 _angleDestination, int _id)
    {
        transform.rotation = Quaternion.Euler(_angleSwitch);
        objectDestination = _objectDestination;
        angleDestination = _angleDestination;
        id = _id;
        mesh = transform.GetChild(0).GetComponent<MeshRenderer>();
        mesh.enabled = true;
        meshArrow1 = transform.GetChild(2).GetComponent<MeshRenderer>();
        meshArrow2 = transform.GetChild(3).GetComponent<MeshRenderer>();
        meshArrow1.enabled = true;
        meshArrow2.enabled = true;
        okSwitch = true;
        icon = transform.Find("HolderIcon");
        iconMesh = icon.GetComponent<MeshRenderer>();
        line = transform.GetComponent<LineRenderer>();
        line.enabled = false;
        line.sharedMaterial = matNormal;
        return this;
    }

    public void Show()
    {
        mesh.enabled = true;
        meshArrow1.enabled = true;
        meshArrow2.enabled = true;
        // The icon borrows the destination's Object mesh and the holder's world rotation so that
        // it matches the object it points to.
        icon.GetComponent<MeshFilter>().mesh = R.get.map.objectsMapHolder.Find(R.get.getName[objectDestination]).Find("Object").GetComponent<MeshFilter>().mesh;
        icon.transform.rotation = R.get.map.objectsMapHolder.Find(R.get.getName[objectDestination]).rotation;
        iconMesh.enabled = true;
    }

    public void Hide()
    {
        mesh.enabled = false;
        meshArrow1.enabled = false;
        meshArrow2.enabled = false;
        iconMesh.enabled = false;
    }

    public void ShowHide()
    {
        // Each renderer is inverted on its own, so renderers in mixed states stay mixed rather
        // than falling into step.
        mesh.enabled = !mesh.enabled;
        meshArrow1.enabled = !meshArrow1.enabled;
        meshArrow2.enabled = !meshArrow2.enabled;
        icon.GetComponent<MeshFilter>().mesh = R.get.map.objectsMapHolder.Find(R.get.getName[objectDestination]).Find("Object").GetComponent<MeshFilter>().mesh;
        icon.transform.rotation = R.get.map.objectsMapHolder.Find(R.get.getName[objectDestination]).rotation;
        iconMesh.enabled = !iconMesh.enabled;
    }

    void SetColor()
    {
    }

    public void Deactivate()
    {
        okSwitch = false;
        line.sharedMaterial = matDot;
    }

    public void Activate()
    {
        okSwitch = true;
        line.sharedMaterial = matNormal;
    }

    public void ShowAsHint()
    {
        icon.GetComponent<MeshFilter>().mesh = R.get.map.objectsMapHolder.Find(R.get.getName[objectDestination]).Find("Object").GetComponent<MeshFilter>().mesh;
        icon.transform.rotation = R.get.map.objectsMapHolder.Find(R.get.getName[objectDestination]).rotation;
        iconMesh.enabled = !iconMesh.enabled;
        line.enabled = true;
        // The hint line runs along the icon's direction from 2 units out to 1 unit short of the
        // icon; for example, an icon at (0,0,5) gives points (0,0,2) and (0,0,4).
        Vector3 dir = icon.localPosition.normalized;
        line.SetPosition(0, Vector3.zero + dir * 2);
        line.SetPosition(1, icon.localPosition - dir * 1);
    }
}
