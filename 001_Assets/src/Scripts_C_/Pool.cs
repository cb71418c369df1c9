/*
 * Builds every game object from DataReader data. The first pass fills the name-to-id and
 * id-to-name maps on R.get. The second pass loads each prefab from Resources by name, parents it
 * under the pool, initializes and disables it, and turns link destination names into ids. All
 * names are mapped before any link lookup, so a link can point to a later entry.
 */
using System.Collections.Generic;
using UnityEngine;

// classe de pool des objets
public class Pool : MonoBehaviour {

	public Dictionary<int, ObjectBase> listObjects;
	public Dictionary<int, ObjectData> listData;

	// Init la pool
	public void Init() {
		DataReader.Init();
		listObjects		= new Dictionary<int, ObjectBase>();
		listData		= new Dictionary<int, ObjectData>();
		R.get.getID		= new Dictionary<string, int>();
		R.get.getName	= new Dictionary<int, string>();

		// Dictionary.Add throws on a repeated name or id.
		for(int i=0;i<DataReader.dataList.Count;i++) {
			R.get.getID.Add(DataReader.dataList[i].name, DataReader.dataList[i].id);
			R.get.getName.Add(DataReader.dataList[i].id, DataReader.dataList[i].name );
		}

		for(int i=0;i<DataReader.dataList.Count;i++) {
			GameObject tmp	= Instantiate(Resources.Load(DataReader.dataList[i].name)) as GameObject;
			ObjectBase obj	= tmp.GetComponent<ObjectBase>();
			obj.transform.parent	= this.transform;
			// pour le moment on ne les affiche pas
			obj.transform.localPosition = new Vector3(0,-8*i,0);
			obj.transform.rotation = Quaternion.identity;
			obj.Init(DataReader.dataList[i]);
			obj.enabled = false;
			listObjects.Add(obj.id, obj);

			for(int j=0;j<DataReader.dataList[i].listLinks.Count;j++) {
				DataReader.dataList[i].listLinks[j].id = R.get.getID[DataReader.dataList[i].listLinks[j].dest];
			}
			listData[obj.id] = DataReader.dataList[i];
		}
	}

	// envoi des infos de l'init à partie de la save
	public void InitFromSave() {
		// Requires Init to have filled listObjects.
		foreach(KeyValuePair<int,ObjectBase> kvp in listObjects)
		{
			kvp.Value.InitFromSave();
		}
	}
}
