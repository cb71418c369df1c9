/*
 * Loads the mapNewNew text resource, parses it with JSONObject and fills the static dataList with
 * one ObjectData per object entry. Init must run first: it creates dataList and hands the parsed
 * root to AccessData. AccessData passes each member to ParseObject, which appends to dataList and
 * calls GetLinks for the entry's links.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class ObjectData
{
    public string name;
    public int id;
    public string tags;
    public List<Link> listLinks;

}

public class Link
{
   public string dest;
   public int id;
   public Vector3 angleSwitch;
   public Vector3 angleDestination;
}


public static class DataReader
{
    public static TextAsset jsonFile;
    public static List<ObjectData> dataList;

    /////////////////////////////////////////////////

    public static void Init()
    {
        dataList = new List<ObjectData>();

        jsonFile = Resources.Load("mapNewNew") as TextAsset;

        string s = jsonFile.text;
        // Drops the first and last characters and wraps the rest in braces, so the text parses as
        // one object; for example 'XabY' becomes '{ab}'.
        s = s.Remove(0, 1);
        s = s.Remove(s.Length - 1, 1);
        s = "{" + s + "}";

        JSONObject o = new JSONObject(s);

        AccessData(o);
    }
	
    public static void AccessData(JSONObject obj)
    {
        // Only an object root is walked; a root of any other type leaves dataList empty.
        switch (obj.type)
        {
            case JSONObject.Type.OBJECT:

                for (int i = 0; i < obj.list.Count; i++)
                {
                    ParseObject(obj.list[i]);
                }

                break;
        }
    }

    public static void ParseObject( JSONObject obj )
    {
        switch (obj.type)
        {
            case JSONObject.Type.OBJECT:

                ObjectData newObject = new ObjectData();

                newObject.name = obj["title"].str;

                // The id is read as a string and converted here, so non-numeric text makes
                // Convert.ToInt32 throw.
                newObject.id = Convert.ToInt32(obj["id"].str);

                newObject.listLinks = GetLinks( obj["links"] );

                newObject.tags = obj["tags"].str;

                dataList.Add(newObject);

                break;
        }
    }

    public static List<Link> GetLinks(JSONObject obj)
    {
        List<Link> res = new List<Link>();

        // A null links value yields an empty list rather than null.
        if (obj != null)
        {
            for (int i = 0; i < obj.list.Count; i++)
            {
                // Components are written straight into the Vector3 fields, which works because
                // they are fields, not properties. Each value is parsed as an integer, so
                // fractional text such as "1.5" throws.
                Link newLink = new Link();

                // ROT SWITCH
                newLink.angleSwitch.x = Convert.ToInt32(obj.list[i]["x"].str);
                newLink.angleSwitch.y = Convert.ToInt32(obj.list[i]["y"].str);
                newLink.angleSwitch.z = Convert.ToInt32(obj.list[i]["z"].str);

                //ID
                newLink.dest = obj.list[i]["to"].str;

                //ROT DEST
                newLink.angleDestination.x = Convert.ToInt32(obj.list[i]["destx"].str);
                newLink.angleDestination.y = Convert.ToInt32(obj.list[i]["desty"].str);
                newLink.angleDestination.z = Convert.ToInt32(obj.list[i]["destz"].str);

                res.Add(newLink);
            }
        }

        return res;
    }




}
