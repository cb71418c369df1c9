using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Displays the objects linked to the current object, up to two links away, as icons and lines
/// under this transform.
/// </summary>
public class Map : MonoBehaviour
{
    List<ObjectMap> listObjects;
    List<ObjectMap> listVisibleObjects;
    List<int> listIds;
    List<LinkMap> listLinks;
    List<LineMap> listLines;

    int currentId;
    Vector3 initPos;       // le centre de ma map est la
    Transform emptyMap;
    Vector3 saveRotObject;
    float customScale;
    Vector2 boundsX;
    Vector2 boundsY;
    Transform currentHolder;   // visible holder for objects positions

    public LineRenderer linePrefab;
    public Material linkMat;
    public Material linkDotMat;
    public Material linkPointMat;

    #region hideininspector
    [HideInInspector]
    public int lastVisitedObject1;
    [HideInInspector]
    public int lastVisitedObject2;
    [HideInInspector]
    public bool isOn;
    [HideInInspector]
    public Transform objectsMapHolder;     // gather all the ObjectMap in the scene
    #endregion
    #region public

    public void Init()
    {
        listObjects = new List<ObjectMap>();
        listIds = new List<int>();
        listLinks = new List<LinkMap>();
        listLines = new List<LineMap>();
        listVisibleObjects = new List<ObjectMap>();

        // find all the map objects present in the map
        objectsMapHolder = transform.Find("ObjectsMap");
        // set them to 101 just in case one is missing 
        for (int i = 0; i < 101; i++)
        {
            listObjects.Add(null);
        }
        // Ids come from the child's name. Each child of ObjectsMap must be named as a key of
        // getID, and its id must stay below 101.
        for (int i = 0; i < objectsMapHolder.GetChildCount(); i++) {
            int id = R.get.getID[objectsMapHolder.GetChild(i).name];
            listObjects[id] = objectsMapHolder.GetChild(i).GetComponent<ObjectMap>();
            listObjects[id].Init(id);
        }

        // initPos must be captured before Empty(), which moves the map back to it.
        initPos = transform.position;
        emptyMap = GameObject.Find("EmptyMap").transform;
        Empty();
        transform.localScale = new Vector3(3, 3, 3);
        customScale = 1f;


        // On desktop the whole layout is turned -90° about Z. Each icon is turned back +90° in
        // world space so it stays upright while its position follows the rotated layout.
        if (!R.get.mobile)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
            for (int i = 0; i < objectsMapHolder.GetChildCount(); i++)
            {
                objectsMapHolder.GetChild(i).Rotate(new Vector3(0, 0, 90), Space.World);
            }
        }
    }

    #endregion
    #region private

    /// <summary>
    /// The order matters. Placement needs the visible list from ShowHideObjects, clamping and
    /// centring need placed positions, and DrawLinks reads the final world positions.
    /// </summary>
    void Build()
    {
        listIds = new List<int>();
        listLinks = new List<LinkMap>();
        listLines = new List<LineMap>();
        listVisibleObjects = new List<ObjectMap>();

        // Read before GetLinks, which uses it to keep the current object out of listIds.
        currentId = R.get.objHolder.currentObject.id;

        // list all the objects in the tree
        GetLinks(currentId, 0);
        // actualize state of object depending of visible or not
        ShowHideObjects();
        // place elements at right position
        PlaceObjects();
        // centers the hierarchy
        // move the objects too far differently
        MoveFarObjects();
        CenterView();
        // draw links between them
        DrawLinks();
    }

    /// <summary>
    /// Adds id to the tree, and adds a dotted link from it to the current object only when no link
    /// between the two is listed in either direction.
    /// </summary>
    void GetLinkLastVisited(int id)
    {
        // only one level of link, but different
        if (!listIds.Contains(id)) listIds.Add(id);

        LinkMap d = new LinkMap(id, currentId, 0, 1);
        LinkMap f = new LinkMap(currentId, id, 0, 1);
        if (!listLinks.Contains(d) && !listLinks.Contains(f))
            listLinks.Add(new LinkMap(id, currentId, 1, 1));  // add the a link that we came from in dotted line
    }

    /// <summary>
    /// Depth-first walk over at most two link levels. The first visit fixes an object's level, so
    /// an object first reached at depth 2 through another branch keeps level 2 even if it is also a
    /// direct neighbour. Unseen objects are listed, shown locked, but their links are not followed.
    /// </summary>
    void GetLinks(int id, int levelRecursion)
    {
        if (!listIds.Contains(id) && id != currentId)
        {
            listObjects[id].level = levelRecursion;
            listIds.Add(id); // list all the ids in the tree
        }

        // Level 2 objects add no links of their own; they only mark existing links as double.
        if (levelRecursion == 2)
        {
            // check links to 2, to find double links
            GetDoubleLinksLevel2(id);
        }

        if (levelRecursion >= 2) return;
        if (!R.get.saveManager.CheckSeenObject(id)) // if i dont know about this object, stop
        {
            return;
        }

        for (int i = 0; i < R.get.pool.listObjects[id].listLinks.Count; ++i)       // browse links
        {
            
            int d = R.get.pool.listObjects[id].listLinks[i].objectDestination;
            // Links to or from object 10 are skipped, including the recursion through them.
            if(d == 10 || id == 10){
                continue;
            }

            // check if we have a double / inverted link
            LinkMap a = new LinkMap(id, d, 0, levelRecursion);
            int index = -1;
            // -2 means the same link is already listed and nothing is added. -1 means a new link.
            // Any other value is the index of the reversed link, which becomes a double arrow. The
            // recursion below runs in all three cases.
            index = CheckIfContainsLink(a);


            // verify that we have no twin in reverse pointing to and from otherwise its a double
            if (index == -1)
            {
                // if R.pool.listObjects[id].listLinks[i].okSwitch is active then it's a switch in the room so it's a little different
                if (!R.get.pool.listObjects[id].listLinks[i].okSwitch)
                {
                    listLinks.Add(new LinkMap(id, d, 1, levelRecursion));       // link single
                }
                else {
                    listLinks.Add(new LinkMap(id, d, 0, levelRecursion));       // link plain arrow
                }
            }
            else if (index >= 0)
            {
                listLinks[index].isDouble = true;       // link double on both sides
            }

            // recursive calls
            if (levelRecursion < 2)
                GetLinks(R.get.pool.listData[id].listLinks[i].id, levelRecursion + 1);
        }
    }

    /// <summary>
    /// Called at depth 2. Marks a listed link as double when this object links back, only for seen
    /// objects in the tree.
    /// </summary>
    void GetDoubleLinksLevel2(int id)
    {
        if (!listIds.Contains(id) || !R.get.saveManager.CheckSeenObject(id))  // if i dont know about this object, stop
            return;
        for (int i = 0; i < R.get.pool.listObjects[id].listLinks.Count; ++i)       // browse links
        {
            int d = R.get.pool.listObjects[id].listLinks[i].objectDestination;
            LinkMap a = new LinkMap(id, d, 0, 2);

            int index = CheckIfContainsLink(a);
            if (index >= 0)
            {
                listLinks[index].isDouble = true;
            }
        }
    }

    /// <summary>
    /// Returns -2 for a link with the same direction, the index of a link with swapped ends, or -1
    /// if neither. The first match in list order decides.
    /// </summary>
    int CheckIfContainsLink(LinkMap link)
    {
        for (int i = 0; i < listLinks.Count; ++i)
        {
            if(listLinks[i].pos1 == link.pos1 && listLinks[i].pos2 == link.pos2)
            {
                return -2;
            }

            if (listLinks[i].pos1 == link.pos2 && listLinks[i].pos2 == link.pos1)
            {
                return i;
            }
        }

        return -1;
    }


    /// <summary>
    /// One LineMap per link, parented to the map so it moves and scales with it. Lines start and
    /// end 0.8 × 3 = 2.4 units from each icon centre; arrow heads sit at 2.8, which is 0.4 past the
    /// line end.
    /// </summary>
    void DrawLinks()
    {
        for (int k = 0; k < listLinks.Count; k++)
        {
            // create a line for every link
            LineMap line = Instantiate(linePrefab).GetComponent<LineMap>();
            line.transform.parent = transform;
            line.Init();
            // get normalized vector between the 2 extreme points to add space between the 2
            Vector3 norm = listObjects[listLinks[k].pos2].transform.position - listObjects[listLinks[k].pos1].transform.position;
            norm = norm.normalized;
            switch (listLinks[k].type)
            {
                case 0:     // basic arrow link
                    line.SetPosition(
                        listObjects[listLinks[k].pos1].transform.position + norm * 0.8f * 3f,  // 0.8f : distance between the 2 elements, 3f : number of units in 1 floor
                        listObjects[listLinks[k].pos2].transform.position - norm * 0.8f * 3f,
                        listLinks[k].level
                    );
                    line.SetArrow(listObjects[listLinks[k].pos2].transform.position - norm * 2.8f);
                    if (listLinks[k].isDouble)
                    {
                        line.SetArrow2(listObjects[listLinks[k].pos1].transform.position + norm * 2.8f);
                    }
                    line.line.material = linkMat;
                    line.SetNormal();
                    break;

                case 1:      // dotted arrow link
                    line.SetPosition(
                        listObjects[listLinks[k].pos1].transform.position + norm * 0.8f * 3f,
                        listObjects[listLinks[k].pos2].transform.position - norm * 0.8f * 3f,
                        listLinks[k].level
                    );
                    line.SetArrow(listObjects[listLinks[k].pos2].transform.position - norm * 2.8f);
                    if (listLinks[k].isDouble)
                    {
                        line.SetArrow2(listObjects[listLinks[k].pos1].transform.position + norm * 2.8f);
                    }
                    line.line.material = linkDotMat;
                    line.SetDotted();
                    break;

                // Type 2 is a short stub from 2.4 to 2.7 units out of pos1 (0.9 × 3), while its
                // arrow is still placed near pos2.
                case 2:      // small dot link
                    line.SetPosition(
                        listObjects[listLinks[k].pos1].transform.position + norm * 0.8f * 3f,
                        listObjects[listLinks[k].pos1].transform.position + norm * 0.9f * 3f,
                        listLinks[k].level
                    );
                    line.SetArrow(listObjects[listLinks[k].pos2].transform.position - norm * 2.8f);
                    if (listLinks[k].isDouble)
                    {
                        line.SetArrow2(listObjects[listLinks[k].pos1].transform.position + norm * 2.8f);
                    }
                    line.line.material = linkPointMat;
                    line.SetPoint();
                    break;
            }

            // Reading .material gives this renderer its own copy, so the palette colour does not
            // alter the shared link materials.
            line.line.material.color = R.get.paletteManager.mainColor;

            listLines.Add(line);
        }
    }

    // actualize state of object : hidden, locked (encrypted), or visible (= discovered)
    void ShowHideObjects()
    {
        // Directly get reference to objectmap in map with the Id
        for (int i = 0; i < listObjects.Count; i++)
        {
            if (listObjects[i] != null)
            {
                listObjects[i].gameObject.SetActive(false);
            }
        }
        // Everything is hidden first, then only tree members are turned on: seen ones shown,
        // unseen ones locked. The current object is not in listIds, so it is left inactive here.
        for (int i = 0; i < listIds.Count; ++i)
        {
            if (R.get.saveManager.CheckSeenObject(listIds[i]))
            {
                listObjects[listIds[i]].gameObject.SetActive(true);
                listObjects[listIds[i]].Show();
                listVisibleObjects.Add(listObjects[listIds[i]]);
            }
            else
            {
                listObjects[listIds[i]].gameObject.SetActive(true);
                listObjects[listIds[i]].Lock();
                listVisibleObjects.Add(listObjects[listIds[i]]);
            }
        }
    }

    // obj offsets to place the right object (DigDug, Wall, etc)
    // at the right position
    void PlaceObjects()
    {
        // Layout markers live under MapPlacement/<current name>Map, one per object name. A missing
        // marker makes Find return null and this line throws.
        currentHolder = transform.Find("MapPlacement").Find(R.get.objHolder.currentObject.name + "Map");
        // set child relative position
        for (int i = 0; i < listVisibleObjects.Count; ++i)
        {
            listVisibleObjects[i].transform.localPosition = currentHolder.Find(listVisibleObjects[i].name).localPosition;
        }
        // The current object is not in listVisibleObjects, so it is placed on its marker
        // separately.
        listObjects[R.get.objHolder.currentObject.id].transform.localPosition = currentHolder.Find(R.get.objHolder.currentObject.name).localPosition;
    }

    /// <summary>
    /// Resets layout only: lines destroyed, icons hidden and back at initLocalPos with level 0.
    /// listIds and listLinks are left; Build recreates them.
    /// </summary>
    void Empty()
    {
        for (int i = 0; i < listLines.Count; i++)
        {
            Destroy(listLines[i].gameObject);
        }
        listLines = new List<LineMap>();
        listVisibleObjects = new List<ObjectMap>();

        transform.position = initPos;
        for (int i = 0; i < listObjects.Count; i++)
        {
            if (listObjects[i] != null)
            {
                listObjects[i].gameObject.SetActive(false);

                listObjects[i].transform.localPosition = listObjects[i].initLocalPos;
                // rectify one by one, because of certain hierarchy
                listObjects[i].level = 0;
            }
        }
    }
	#endregion

    #region externals
    /// <summary>
    /// Shifts the history so the previous last visited id moves to lastVisitedObject2.
    /// </summary>
    public void SetLastVisitedObject(int _idObject)
    {
        lastVisitedObject2 = lastVisitedObject1;       // in fact the previous one
        lastVisitedObject1 = _idObject;
    }

    void GetBounds()
        // find min/max position of each element in all the slots
    {
        // The sentinels are replaced by the first object. CenterView always adds the current
        // object first, so the list is never empty here.
        boundsX = new Vector2(9999, -9999);
        boundsY = new Vector2(9999, -9999);
        for (int i = 0; i < listVisibleObjects.Count; ++i)
        {
            boundsX.x = Mathf.Min(listVisibleObjects[i].transform.position.x, boundsX.x);
            boundsX.y = Mathf.Max(listVisibleObjects[i].transform.position.x, boundsX.y);
            boundsY.x = Mathf.Min(listVisibleObjects[i].transform.position.y, boundsY.x);
            boundsY.y = Mathf.Max(listVisibleObjects[i].transform.position.y, boundsY.y);
        }
    }

    void CenterView()
        // center map to the middle of 4 extremities of the tree
    {
        Vector2 middle;

        // Added only for measuring, then removed, since the other passes treat listVisibleObjects
        // as excluding the current object.
        listVisibleObjects.Add(listObjects[R.get.objHolder.currentObject.id]);

        GetBounds();
        listVisibleObjects.Remove(listObjects[R.get.objHolder.currentObject.id]);


        if (R.get.mobile)
        {
            // center map to the middle of 4 extremities of the tree
            float carreY = boundsX.y - boundsX.x;
            // Mobile fits the X span into 16 units; a span of 32 gives scale 0.5. At exactly 16
            // both branches give 1, so there is no jump.
            if (carreY >= 16)
            {
                customScale = 16 / carreY;
            }
            else
            {
                customScale = 1;
            }
        }
        else
        {
            // Desktop measures Y because the layout is turned 90°. 20.16 / 18 = 1.12, matching the
            // small-tree scale, so the scale is continuous at the threshold.
            float carreX = boundsY.y - boundsY.x;
            if (carreX >= 18)
            {
                customScale = 20.16f / carreX;
            }
            else
            {
                customScale = 1.12f;
            }
        }

        // Bounds are measured at scale 3 and the map is then shown at customScale, so the midpoint
        // (sum / 2) is rescaled by customScale / 3. For example, x from -6 to 12 at scale 1 gives
        // 1.
        middle.x = (boundsX.y + boundsX.x) / (6 / customScale);
        middle.y = (boundsY.y + boundsY.x) / (6 / customScale);

        if (R.get.mobile)
        {
            // Mobile keeps the tree 0.75 units higher.
            transform.position = new Vector3(initPos.x - middle.x, 0.75f + initPos.y - middle.y, initPos.z);
        }
        else
        {
            transform.position = new Vector3(initPos.x - middle.x, initPos.y - middle.y, initPos.z);
        }
    }

    /// <summary>
    /// Both passes cap distances at 8.5 world units. Level 0 covers ids listed without a level,
    /// which Empty resets to 0.
    /// </summary>
    void MoveFarObjects()
        // each objects too far from current object are moved closer to it, despite their hierarchy distance
    {
        float distMax = 8.5f;
        for (int i = 0; i < listVisibleObjects.Count; ++i)
        {
            if (listVisibleObjects[i].level == 1 || listVisibleObjects[i].level == 0)
            {           // don't touch level 2 or more
                Transform origin = listObjects[R.get.objHolder.currentObject.id].transform;
                Transform target = listVisibleObjects[i].transform;
                if (Vector3.Distance(origin.position, target.position) > distMax)
                {        // if far away
                    Vector3 dir = target.position - origin.position;
                    dir = dir.normalized;
                    target.position = origin.position;
                    target.position += dir * distMax;
                }
            }
        }
        // Runs after the first pass so level-2 objects are pulled toward their sources' clamped
        // positions. With several incoming links the clamps apply in list order, and a later one
        // can leave the object farther than 8.5 from an earlier source.
        for (int i = 0; i < listVisibleObjects.Count; ++i)
        {
            if (listVisibleObjects[i].level == 2)
            {
                for (int j = 0; j < listLinks.Count; ++j)
                {
                    if (listLinks[j].pos2 == listVisibleObjects[i].id)
                    {
                        Transform origin = listObjects[listLinks[j].pos1].transform;
                        Transform target = listVisibleObjects[i].transform;
                        if (Vector3.Distance(origin.position, target.position) > distMax)
                        {        // if far away
                            Vector3 dir = target.position - origin.position;
                            dir = dir.normalized;
                            target.position = origin.position;
                            target.position += dir * distMax;
                        }

                    }
                }
            }
        }
    }

    public void Show()
    {

        // Completing the hide fires EndHide, whose Empty() would otherwise wipe the map built just
        // after.
        DOTween.Kill("HideMap", true);            // in case the last hide didn't have time to finish

        Build();

        isOn = true;

        // prevent rotation from phone gyro
        R.get.objHolder.FreezeRotation();
        // Set to the final scale so the marker position read below is where the object must end.
        // It is reset to 3 afterwards so the scale tween starts from 3.
        transform.localScale = Vector3.one * customScale;

        // Turn and place object at the right position and rotation
        // = "zero" position
        Vector3 offsetPos = currentHolder.Find(R.get.objHolder.currentObject.name).position;
        Vector3 offsetRot;
        Quaternion r = listObjects[R.get.objHolder.currentObject.id].obj.rotation;
        offsetRot = r.eulerAngles;
        float objScale = listObjects[R.get.objHolder.currentObject.id].objScale.x * customScale;
		
		// The Paperboat at stage 0 or 1 gets half the target scale.
		if (R.get.objHolder.currentObject.name == "Paperboat")
		{
			Paperboat currentObj = (Paperboat)R.get.objHolder.currentObject;
			if (currentObj.currentStage == 0 || currentObj.currentStage == 1)
			{ 
				objScale = objScale / 2;
			}
		}
		
        transform.localScale = new Vector3(3, 3, 3);

        // Taken before GoMap and the tweens change it; Hide and HideInstant restore it.
        saveRotObject = R.get.objHolder.currentObject.transform.rotation.eulerAngles;
        R.get.objHolder.currentObject.GoMap();           // tell current dialog to increase scale, rotation, position
		
        R.get.objHolder.currentObject.transform.DORotate(offsetRot, 0.4f, RotateMode.Fast).SetEase(Ease.OutQuad).SetId("ShowMap");
        R.get.objHolder.currentObject.transform.DOScale(objScale, 0.2f).SetEase(Ease.OutQuad).SetId("ShowMap");
        R.get.objHolder.currentObject.transform.DOMove(offsetPos, 0.3f).SetEase(Ease.OutQuad).SetId("ShowMap");
        this.transform.DOScale(customScale, 0.15f).SetEase(Ease.OutSine).SetId("ShowMap");
        R.get.eventManager.ShowMapEvent();
    }

    public void Hide()
    {
        DOTween.Kill("ShowMap", true);            // in case hide is too fast and Show() hasn't finished yet
        isOn = false;
        for (int i = 0; i < listVisibleObjects.Count; i++)
        {
            listVisibleObjects[i].Hide();
        }
        for (int i = 0; i < listLines.Count; i++)
        {
            Destroy(listLines[i].gameObject);
        }
        listLines = new List<LineMap>();

        // EndHide, and therefore Empty(), runs only when this rotation finishes, so icons keep
        // their layout during the animation.
        R.get.objHolder.currentObject.transform.DORotate(saveRotObject, 0.3f, RotateMode.Fast).SetEase(Ease.OutQuad).OnComplete(EndHide).SetId("HideMap");
        // The Roadmap rests with a Z scale of 1.415 instead of 1.
        if (R.get.objHolder.currentObject.name == "Roadmap")
        {
            R.get.objHolder.currentObject.transform.DOScale(new Vector3(1f, 1f, 1.415f), 0.3f).SetEase(Ease.OutSine).SetId("HideMap");
        }
        else
        {
            R.get.objHolder.currentObject.transform.DOScale(1f, 0.3f).SetEase(Ease.OutSine).SetId("HideMap");
        }

        // The desktop rest position is 0.2 lower; HideInstant uses the origin on both platforms.
        if (!R.get.mobile)
        {
            R.get.objHolder.currentObject.transform.DOMove(new Vector3(0, -0.2f, 0), 0.3f).SetEase(Ease.OutQuad).SetId("HideMap");
        }
        else
        {
            R.get.objHolder.currentObject.transform.DOMove(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.OutQuad).SetId("HideMap");
        }
        this.transform.DOScale(3, 0.3f).SetEase(Ease.OutSine).SetDelay(0.1f).SetId("HideMap");
        R.get.eventManager.HideMapEvent();
        R.get.objHolder.currentObject.LeaveMap(); // tell current object to go back to its place (position, rotation, scale)
    }

    /// <summary>
    /// Same end state as Hide, without tweens. Running tweens are not killed here.
    /// </summary>
    public void HideInstant()
    {
        isOn = false;
        for (int i = 0; i < listVisibleObjects.Count; i++)
        {
            listVisibleObjects[i].Hide();
        }
        for (int i = 0; i < listLines.Count; i++)
        {
            Destroy(listLines[i].gameObject);
        }
        listLines = new List<LineMap>();
        R.get.objHolder.currentObject.transform.rotation = Quaternion.Euler(saveRotObject);
        R.get.objHolder.currentObject.transform.localScale = new Vector3(1, 1, 1);
        R.get.objHolder.currentObject.transform.position = Vector3.zero;

        R.get.objHolder.currentObject.LeaveMap(); // tell current object to go back to its place (position, rotation, scale)

        EndHide();
    }

    private void EndHide()
    {
        Empty();
        R.get.objHolder.AllowRotation();
        this.transform.localScale = new Vector3(3, 3, 3);
        R.get.objHolder.currentObject.EndMap();
    }

    /// <summary>
    /// Leaves listVisibleObjects and listLinks intact so LeaveCadre can redraw without Build. The
    /// tweens use the HideMap id so LeaveCadre's Kill completes them.
    /// </summary>
    public void GoCadre()               // called when enter memory inventory
    {
        DOTween.Kill("ShowMap", true);            // in case the last hide didn't have time to finish
        isOn = false;
        for (int i = 0; i < listVisibleObjects.Count; i++)
        {
            listVisibleObjects[i].Hide();
        }
        for (int i = 0; i < listLines.Count; i++)
        {
            Destroy(listLines[i].gameObject);
        }
        listLines = new List<LineMap>();
        R.get.objHolder.currentObject.transform.DOScale(0f, 0.1f).SetEase(Ease.InSine).SetId("HideMap");

        this.transform.DOScale(3, 0.3f).SetEase(Ease.OutSine).SetDelay(0.1f).SetId("HideMap");
    }

    public void LeaveCadre()                // memory inventory close
    {
        DOTween.Kill("HideMap", true);            // in case memory closed between these 2 lines
        isOn = true;
        R.get.sound.openMap.Play();
        // Seen state is checked again because it can change while the inventory is open.
        for (int i = 0; i < listVisibleObjects.Count; ++i)
        {
            if (R.get.saveManager.CheckSeenObject(listVisibleObjects[i].id))
            {
                listVisibleObjects[i].Show();
            }
            else
            {
                listVisibleObjects[i].Lock();
            }
        }
        DrawLinks();

        float objScale = listObjects[R.get.objHolder.currentObject.id].objScale.x * customScale;
        R.get.objHolder.currentObject.transform.DOScale(objScale, 0.2f).SetEase(Ease.OutQuad).SetId("ShowMap");
        this.transform.DOScale(customScale, 0.15f).SetEase(Ease.OutSine).SetId("ShowMap");
    }
    #endregion
}
