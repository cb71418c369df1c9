/*
 * Keeps game progress in memory and in one binary file under the persistent data path; the file
 * name includes the version string, so a different version reads and writes a different file. Init
 * first builds every dictionary with zero defaults, because Load writes into listKeyChest and
 * listSecrets by key. In a build it then loads the file, otherwise it marks ids 0 to 99 as seen,
 * and last it counts each zone's objects into listZones. Progress calls update memory and call
 * Save, which rewrites the whole file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    [HideInInspector]
    public List<int> listSeenObjects;
    /// <summary>
    /// Per zone tag, x is how many of its objects have been seen and y how many exist; a zone with
    /// three objects and two seen holds (2, 3).
    /// </summary>
    public Dictionary<string, Vector2> listZones;
    /// <summary>
    /// State per secret; 99 means unlocked, and only 99 survives a reload, through the names in
    /// listSecretsForSave.
    /// </summary>
    public Dictionary<string, int> listSecrets;
    /// <summary>
    /// Per zone: 0 no key, 1 key collected by GetKey, 2 key used by UseKey.
    /// </summary>
    public Dictionary<string, int> listKeyChest;
    /// <summary>
    /// Names of secrets set to 99, in unlock order; this list, not listSecrets, is what the file
    /// stores.
    /// </summary>
    public List<string> listSecretsForSave;
    public Dictionary<string, bool> saveSelfie;
    public Dictionary<string, int> saveBook;
    public Dictionary<string, bool> saveSkull;
    /// <summary>
    /// Best value reached in each of four puzzles; CockleProgress only ever raises an entry.
    /// </summary>
    public List<int> saveCockle;
    private string nameSaveFile;

    public int seenTuto;
    public int saveInit;
    public bool fromResetTuto;
    public int hasRated;
    public bool hasShownRate;
    public int shortcutSpooky;
    public int hasQuitSocial;

    public float volume;
    public float sensi;
    string version;

    public void Init()
    {
        listSeenObjects = new List<int>();
        listSecrets = new Dictionary<string, int>();
        listSecrets.Add("Moths", 0);
        listSecrets.Add("Petals", 0);
        listSecrets.Add("Trumpet", 0);
        listSecrets.Add("Rocket", 0);
        listSecrets.Add("Spider", 0);
        listSecrets.Add("Box", 0);
        listSecrets.Add("PhotoCamera", 0);
        listSecrets.Add("TV", 0);
        listSecrets.Add("Ball", 0);
        listSecrets.Add("Skull", 0);
        listSecrets.Add("Summon", 0);
        listSecrets.Add("Cockle", 0);

        listKeyChest = new Dictionary<string, int>();
        listKeyChest.Add("Base", 0);
        listKeyChest.Add("Chill", 0);
        listKeyChest.Add("Kalei", 0);
        listKeyChest.Add("Secret", 0);
        listKeyChest.Add("Astrolabe", 0);
        listKeyChest.Add("Travel", 0);
        listKeyChest.Add("Ending", 0);
        listKeyChest.Add("Spooky", 0);
        listKeyChest.Add("Seaside", 0);

        saveSelfie = new Dictionary<string, bool>();
        saveSelfie.Add("meadow", false);
        saveSelfie.Add("forest", false);
        saveSelfie.Add("mountain", false);

        saveBook = new Dictionary<string, int>();
        saveBook.Add("meadow", 0);
        saveBook.Add("forest", 0);
        saveBook.Add("mountain", 0);

        saveSkull = new Dictionary<string, bool>();
        saveSkull.Add("left", false);
        saveSkull.Add("right", false);

        saveCockle = new List<int>();
        saveCockle.Add(0);
        saveCockle.Add(0);
        saveCockle.Add(0);
        saveCockle.Add(0);

        listSecretsForSave = new List<string>();
        volume = 0;
        sensi = 0;

        version = "Itch101";
        nameSaveFile = "SaveVignettes" + version;
        saveInit = 0;

        // Outside a build nothing is loaded; ids 0 to 99 are marked seen instead.
        if (!R.get.build)
        {
            UnlockAllDebug();
        }
        else if(!Load())
        {
            Save();
        }

        listZones = new Dictionary<string, Vector2>();
        // Outside a build each zone gets (n, n), so every zone other than None and OSEF counts as
        // complete.
        if (!R.get.build)
        {
            foreach(KeyValuePair<int, ObjectBase> _obj in R.get.pool.listObjects)
            {
                if (listZones.ContainsKey(_obj.Value.tags))
                {
                    int maxi = (int)listZones[_obj.Value.tags].y + 1;
                    listZones[_obj.Value.tags] = new Vector2(maxi, maxi);
                }
                else
                {
                    listZones.Add(_obj.Value.tags, new Vector2(1, 1));
                }
            }
        }
        else
        {
            // In a build y counts the zone's objects and x only those in listSeenObjects; objects
            // A then B in one zone with only B seen give (0, 1), then (1, 2).
            foreach (KeyValuePair<int, ObjectBase> _obj in R.get.pool.listObjects)
            {
                if (listZones.ContainsKey(_obj.Value.tags))
                {
                    int maxi = (int)listZones[_obj.Value.tags].y + 1;
                    listZones[_obj.Value.tags] = new Vector2(listZones[_obj.Value.tags].x, maxi);
                }
                else
                {
                    listZones.Add(_obj.Value.tags, new Vector2(0, 1));
                }
                if (listSeenObjects.Contains(_obj.Value.id))
                {
                    listZones[_obj.Value.tags] = new Vector2(listZones[_obj.Value.tags].x + 1, listZones[_obj.Value.tags].y);
                }
            }
        }
    }

    void UnlockAllDebug()
    {
        for (int i = 0; i < 100; i++)
        {
            listSeenObjects.Add(i);
        }
    }

    public bool CheckSeenObject(int id)
    {
        if (listSeenObjects.Contains(id))
        {
            return true;
        }
        return false;
    }

    public void NewObject(int id)
    {
        // A repeat id changes nothing, so the zone count and unlock popups happen once per object.
        if (!listSeenObjects.Contains(id))
        {
            listSeenObjects.Add(id);

            // The zone comes from the object currently held, not from the id passed in.
            listZones[R.get.objHolder.currentObject.tags] = new Vector2(listZones[R.get.objHolder.currentObject.tags].x + 1, listZones[R.get.objHolder.currentObject.tags].y);

            Save();
            if (CheckZoneComplete(R.get.objHolder.currentObject.tags))
            {
                R.get.uiManager.SetDotCadre();
            }
            // listSeenObjects.Count is read now, so the analytics event reports the count
            // including this object.
            StartCoroutine(CoroutineNewObject(R.get.objHolder.currentObject.name, R.get.objHolder.currentObject.tags, listSeenObjects.Count));
        }
    }

    IEnumerator CoroutineNewObject(string objName, string objZone, int objCount)
    {
        // Waits 0.2 s before unlocking the frame, 0.2 s more before the unlock menu, and in a
        // build 0.3 s more before the analytics event.
        yield return new WaitForSeconds(0.2f);
        R.get.uiManager.cadreManager.UnlockObjectCadre(objZone, objName);
        yield return new WaitForSeconds(0.2f);
        R.get.uiManager.ShowUnlockMenu();
        if (R.get.build)
        {
            yield return new WaitForSeconds(0.3f);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UnlockItem" + version + ":" + objName, objCount);
        }
        yield return null;
    }

    public void UpdateSecret(string nameSecret, int state)
    {
        // Any state is stored in memory, but only 99 in a build shows the locket, reports the
        // achievement, saves, and is sent to analytics.
        listSecrets[nameSecret] = state;
        if (R.get.build && state == 99)
        {
            R.get.uiManager.ShowUnlockLocket(nameSecret);
            R.get.UpdateAchievement("Secret" + nameSecret);

            // others stays true only when no other secret is already at 99, so the map and secret
            // pulses start only for the first secret unlocked.
            bool others = true;
            foreach (KeyValuePair<string, int> secret in listSecrets)
            {
                if (secret.Key != nameSecret)
                {
                    if (secret.Value == 99)
                    {
                        others = false;
                    }
                }
            }
            if (others)
            {
                R.get.uiManager.StartPulseMap();
                R.get.uiManager.StartPulseSecret();
            }
            listSecretsForSave.Add(nameSecret);
            Save();
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UnlockSecret" + version + ":" + nameSecret, listSeenObjects.Count);
            R.get.uiManager.SetDotSecret();
        }
    }

    public void ResetTuto()
    {
        // Saving 99 marks the reset; the next Load turns it into fromResetTuto and a seenTuto of
        // 0.
        TutoProgress(99);
        
        R.get.Restart();
    }

    public void ResetSavedData()
    {
        listSecrets = new Dictionary<string, int>();
        listSecrets.Add("Moths", 0);
        listSecrets.Add("Petals", 0);
        listSecrets.Add("Trumpet", 0);
        listSecrets.Add("Rocket", 0);
        listSecrets.Add("Spider", 0);
        listSecrets.Add("Box", 0);
        listSecrets.Add("PhotoCamera", 0);
        listSecrets.Add("TV", 0);
        listSecrets.Add("Ball", 0);
        listSecrets.Add("Skull", 0);
        listSecrets.Add("Summon", 0);
        listSecrets.Add("Cockle", 0);

        listSeenObjects = new List<int>();

        List<int> _listKeyChest = new List<int>();
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);
        _listKeyChest.Add(0);

        List<int> _saveCockle = new List<int>();
        _saveCockle.Add(0);
        _saveCockle.Add(0);
        _saveCockle.Add(0);
        _saveCockle.Add(0);

        // Writes a fresh file directly, with nine zero key entries and four zero puzzle values;
        // seenTuto, hasRated and the other flags take GameSave's zero defaults.
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/" + nameSaveFile + ".dat");
        GameSave data = new GameSave();
        data.listSeenObjects = new List<int>();
        data.listSecrets = new List<string>();
        data.listKeyChest = _listKeyChest;
        data.listCockle = _saveCockle;
        bf.Serialize(file, data);
        file.Close();

        R.get.Restart();
    }

    /// <summary>
    /// None and OSEF never count as complete; other zones do once the seen count reaches the total,
    /// as (3, 3) but not (2, 3). A tag missing from listZones throws KeyNotFoundException.
    /// </summary>
    public bool CheckZoneComplete(string zone)
    {
        if (zone == "None" || zone == "OSEF")
        {
            return false;
        }
        Vector2 ve = listZones[zone];
        if (ve.x >= listZones[zone].y)
        {
            return true;
        }
        return false;
    }

    public bool DidGetAllSecrets()
    {
        foreach (KeyValuePair<string, int> secret in listSecrets)
        {
            if (secret.Value != 99)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Checks nine named secrets and leaves out Ball, Skull and Summon, unlike DidGetAllSecrets,
    /// which needs all twelve.
    /// </summary>
    public bool DidGetAllSecretsBase()
    {
        if (R.get.saveManager.listSecrets["Moths"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["Petals"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["Trumpet"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["Rocket"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["Spider"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["Box"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["PhotoCamera"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["TV"] != 99)
        {
            return false;
        }
        if (R.get.saveManager.listSecrets["Cockle"] != 99)
        {
            return false;
        }
        return true;
    }


    public bool CheckIfAnySecrets()
    {
        foreach (KeyValuePair<string, int> secret in listSecrets)
        {
            if (secret.Value == 99)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when some complete zone still has key state 0, so a key is waiting to be collected.
    /// </summary>
    public bool CheckIfAnyKeyAvailable()
    {
        foreach(KeyValuePair<string, Vector2> _zone in listZones)
        {
            if (CheckZoneComplete(_zone.Key))
            {
                if(listKeyChest[_zone.Key] == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void GetKey(string zone)
    {
        listKeyChest[zone] = 1;
        Save();
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UnlockKey" + version + ":" + zone, listSeenObjects.Count);
        R.get.uiManager.SetDotHome();
    }
    public void UseKey(string zone)
    {
        listKeyChest[zone] = 2;
        Save();
    }

    public void TutoProgress(int progress)
    {
        seenTuto = progress;
        Save();
    }

    /// <summary>
    /// Keeps the highest value per puzzle index 0 to 3 and saves only when it rises; equal or lower
    /// values are ignored.
    /// </summary>
    public void CockleProgress(int puzzle, int value)
    {
        if (value > saveCockle[puzzle])
        {
            saveCockle[puzzle] = value;
            Save();
        }
    }

    public void Save()
    {
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/" + nameSaveFile + ".dat");
        // Flattens the key states in the fixed order Base, Chill, Kalei, Secret, Astrolabe,
        // Travel, Ending, Spooky, Seaside; Load reads them back by these indices, so both must
        // keep the same order.
        List<int> _sendList = new List<int>();
        _sendList.Add(listKeyChest["Base"]);
        _sendList.Add(listKeyChest["Chill"]);
        _sendList.Add(listKeyChest["Kalei"]);
        _sendList.Add(listKeyChest["Secret"]);
        _sendList.Add(listKeyChest["Astrolabe"]);
        _sendList.Add(listKeyChest["Travel"]);
        _sendList.Add(listKeyChest["Ending"]);
        _sendList.Add(listKeyChest["Spooky"]);
        _sendList.Add(listKeyChest["Seaside"]);
        GameSave data = new GameSave();
        data.listSeenObjects = listSeenObjects;
        data.listSecrets = listSecretsForSave;
        data.listKeyChest = _sendList;
        data.listCockle = saveCockle;

        data.seenTuto = seenTuto;
        data.hasRated = hasRated;
        data.shortcutSpooky = shortcutSpooky;
        data.hasQuitSocial = hasQuitSocial;
        bf.Serialize(file, data);
        file.Close();
    }

    public bool Load()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "/" + nameSaveFile + ".dat"))
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // Limits which types the file may name; any other type makes Deserialize throw.
            bf.Binder = new GameSaveBinder();
            GameSave data;
            using (System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/" + nameSaveFile + ".dat", System.IO.FileMode.Open))
            {
                data = (GameSave)bf.Deserialize(file);
            }

            listSeenObjects = data.listSeenObjects;
            listSecretsForSave = data.listSecrets;
            List<int> _listKeyChest = data.listKeyChest;
            saveCockle = data.listCockle;

            seenTuto = data.seenTuto;
            hasRated = data.hasRated;
            shortcutSpooky = data.shortcutSpooky;
            hasQuitSocial = data.hasQuitSocial;

            // 99 is the mark left by ResetTuto; it sets fromResetTuto and starts the tutorial
            // count again at 0.
            if (data.seenTuto == 99)
            {
                fromResetTuto = true;
                seenTuto = 0;
            }

            // Files with seven or eight key entries are padded to nine. A list of 7 gets two zeros
            // and reaches 9, so the next check skips it, and a list of 8 gets one. In both cases
            // having seen Torchlight sets shortcutSpooky to 1.
            if (_listKeyChest.Count == 7)
            {
                _listKeyChest.Add(0);
                _listKeyChest.Add(0);
                if (CheckSeenObject(R.get.getID["Torchlight"]))
                {
                    shortcutSpooky = 1;
                }
            }
            if(_listKeyChest.Count == 8)
            {
                _listKeyChest.Add(0);
                if (CheckSeenObject(R.get.getID["Torchlight"]))
                {
                    shortcutSpooky = 1;
                }
            }
            listKeyChest["Base"] = _listKeyChest[0];
            listKeyChest["Chill"] = _listKeyChest[1];
            listKeyChest["Kalei"] = _listKeyChest[2];
            listKeyChest["Secret"] = _listKeyChest[3];
            listKeyChest["Astrolabe"] = _listKeyChest[4];
            listKeyChest["Travel"] = _listKeyChest[5];
            listKeyChest["Ending"] = _listKeyChest[6];
            listKeyChest["Spooky"] = _listKeyChest[7];
            listKeyChest["Seaside"] = _listKeyChest[8];

            // A missing or wrong-sized puzzle list becomes four zeros, so indexing by puzzle 0 to
            // 3 works.
            if(saveCockle == null || saveCockle.Count != 4)
            {
                saveCockle = new List<int>();
                saveCockle.Add(0);
                saveCockle.Add(0);
                saveCockle.Add(0);
                saveCockle.Add(0);
            }

            // Restores unlocked secrets from the saved names; secrets not named keep the 0 set by
            // Init.
            for (int i = 0; i < listSecretsForSave.Count; i++)
            {
                listSecrets[listSecretsForSave[i]] = 99;
            }

            return false;
        }
        return false;
    }

    public void BrowseSecretsUpdateAchievement()
    {
        foreach (KeyValuePair<string, int> secret in listSecrets)
        {
            if (secret.Value == 99)
            {
                R.get.ReportAchievement(secret.Key);
            }
        }
    }

    public void RateGame()
    {
        hasRated = 1;
        Save();
    }

    /// <summary>
    /// Inspector context-menu action that zeroes the four puzzle values in memory without saving.
    /// </summary>
    [ContextMenu("clear seaside save")]
    void clearSeasideSave()
    {
        saveCockle = new List<int>();
        saveCockle.Add(0);
        saveCockle.Add(0);
        saveCockle.Add(0);
        saveCockle.Add(0);
    }
}

/// <summary>
/// Shape of the save file; the constructor gives empty lists and zero flags, which ResetSavedData
/// relies on for the fields it does not set.
/// </summary>
[System.Serializable]
class GameSave
{
    public List<int> listSeenObjects;
    public List<string> listSecrets;
    public List<int> listKeyChest;
    public List<int> listCockle;

    public int seenTuto;
    public int saveInit;
    public int hasRated;
    public int shortcutSpooky;
    public int hasQuitSocial;

    public GameSave()
    {
        listSeenObjects = new List<int>();
        listSecrets = new List<string>();
        listKeyChest = new List<int>();
        listCockle = new List<int>();

        seenTuto = 0;
        saveInit = 0;
        hasRated = 0;
        shortcutSpooky = 0;
        hasQuitSocial = 0;
    }
}

/// <summary>
/// Resolves type names during Load only to GameSave, List&lt;int&gt;, List&lt;string&gt;, int[] and
/// string[]; any other name throws SerializationException, which Load does not catch.
/// </summary>
sealed class GameSaveBinder : System.Runtime.Serialization.SerializationBinder
{
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        System.Type[] allowed = { typeof(GameSave), typeof(List<int>), typeof(List<string>), typeof(int[]), typeof(string[]) };
        // the formatter names core types by mscorlib (as Mono does); the runtime may keep them elsewhere
        typeName = typeName.Replace("mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", typeof(int).Assembly.FullName);
        foreach (System.Type type in allowed)
        {
            if (type.FullName == typeName)
            {
                return type;
            }
        }
        throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
    }
}
