/*
 * Loads item prefabs, sprites and item assets from Resources, building folder paths from item IDs.
 * It also answers which item a pet level unlocks, using a JSON table. One instance registers
 * itself in Awake as the shared one. The unlock table is parsed in Start, so GetItemUnlocked only
 * works after Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using JalmeDex;
using SimpleJSON;
public class ItemLoader : MonoBehaviour {
    public const string APP_PREFABS_PATH = "App/Prefabs/PetObjects";
    public const string APP_TEXTURES_PATH = "App/Textures";

    private Dictionary<string, UnityEngine.Object> cachedData;

    private JSONNode levelUnlocks;

    private static ItemLoader __instance;


	// Use this for initialization
	void Awake () {
        // A later instance keeps running but is not registered and gets no cache dictionary.
        if (__instance != null)
        {
            return;
        }
        
        __instance = this;
        // Only the registered instance creates this dictionary, which ClearCache empties and the C
        // key lists.
        cachedData = new Dictionary<string, UnityEngine.Object>();
	}

    void Start()
    {
        levelUnlocks = JSONNode.Parse(Resources.Load<TextAsset>("App/Prefabs/PetObjects/UnlockLevels").text);
    }
	
	// Update is called once per frame
	void Update () {

        // Pressing C logs the cache size and then every cached key and value.
        if (Input.GetKeyDown(KeyCode.C))
        {
            Debug.Log("[ItemLoader] Cached Data Count: " + cachedData.Count);

            foreach (KeyValuePair<string, UnityEngine.Object> kp in cachedData)
            {
                Debug.Log("Data: " + kp.Key + " > " + kp.Value.ToString());
            }
        }
	}

    public void ClearCache()
    {
        cachedData.Clear();
    }

    public IItem GetItemUnlocked(int level, PetType type)
    {
        JSONNode list = levelUnlocks["unlockables"];
        // Entries are scanned in order. The first one whose level equals the given level exactly,
        // and whose pet type is NONE or the given type, is returned; a level with no such entry
        // gives null.
        for (int i = 0; i < list.Count; i++)
        {
            int reqLevel = list[i]["level"].AsInt;
            if (reqLevel == level)
            {
                PetType reqType = (PetType)(list[i]["petType"].AsInt);
                if (reqType == PetType.NONE || reqType == type)
                {
                    Debug.Log("[ItemLoader] Found item unlocked: " + APP_PREFABS_PATH + (string)list[i]["path"]);
                    // The JSON path is appended straight onto the base folder, so it has to begin
                    // with its own slash.
                    GameObject go = Resources.Load(APP_PREFABS_PATH + (string)list[i]["path"]) as GameObject;
                    return go.transform.GetInterface<IItem>();
                }
            }
        }

        return null;
    }

	public Sprite GetSprite(string location)
	{
		string path = APP_TEXTURES_PATH + "/" + location;
		return Resources.Load<Sprite>(path);
	}

	public UsableItem[] GetAllItemsOfType(string type)
	{
		// Loads every UsableItem found under the folder named by type.
		return Resources.LoadAll<UsableItem> ("App/Prefabs/PetObjects/" + type);
	}

	public EquippableItem GetEquip(string itemID)
	{
        Debug.Log("[ItemLoader] GetEquip(" + itemID + ")");
		string path = "App/Prefabs/PetObjects/" + "Equippable/";
		// The part before the first underscore picks the subfolder, so hat_01 loads
		// App/Prefabs/PetObjects/Equippable/hat/hat_01. An ID with no underscore uses the whole ID
		// as the folder.
		path += itemID.Split ('_') [0];
        path = path + "/" + itemID;
		return Resources.Load<EquippableItem> (path);
	}

    public EquippableItemAsset GetEquipAsset(string itemID)
    {
        Debug.Log("[ItemLoader] GetEquipAsset(" + itemID + ")");
        string path = "App/Prefabs/PetObjects/" + "Equippable/";
        // Data assets sit in a sibling folder with "data" appended, so hat_01 loads
        // Equippable/hatdata/hat_01.
        path = path + itemID.Split('_')[0] + "data";
        path = path + "/" + itemID;
        return Resources.Load<EquippableItemAsset>(path);
    }

	public UsableItem GetItem(string itemID)
	{
		string path = "App/Prefabs/PetObjects/";
		// Same rule without the Equippable folder: food_apple loads
		// App/Prefabs/PetObjects/food/food_apple.
		path += itemID.Split ('_') [0];
		path = path + "/" + itemID;

		return Resources.Load<UsableItem> (path);
	}

	/// <summary>
	/// Returns null until some ItemLoader has run Awake.
	/// </summary>
	public static ItemLoader GetInstance()
	{
		return __instance;
	}
}
