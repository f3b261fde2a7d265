/*
 * Holds the player's saved progress and the session-only navigation and message state, shared
 * across scenes through one persistent instance. The first read of Instance creates the object,
 * loads the plain data through DataManager and the anti-cheat data from its own store, and keeps
 * it alive across scene loads. Saving writes both halves and then forces DataManager to flush.
 * Chest rewards change the secure unlock flags, and the message queue lets one screen leave typed
 * payloads for another to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDataManager : MonoBehaviour
{
	private static PlayerDataManager instance = null;
	public static PlayerDataManager Instance
	{ get
		{
			// Falls back to this if the start() method hasn't been called yet
			// if instance returns null, Unity is expected to return when the OnDestroy event is called
			// https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDestroy.html
			if (instance == null) {
						GameObject go = new GameObject();
						instance = go.AddComponent<PlayerDataManager>();
				        go.name = "singleton_playerdatamanager";
				        // pdm is the component just added, so getPlayerData loads or creates the
				        // saved data before Instance first returns.
				        PlayerDataManager pdm = instance.GetComponent<PlayerDataManager>(); // call save and load methods
				        pdm.getPlayerData();
						new GameConfig();		// Not used, just init since earlier logic assumes object was created at start of game
						DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

    public PlayerData playerData { get; set; }
      public SecurePlayerData securePlayerData { get; set; }
	public string tempStageToLoad { get; set; }
	public int tempStageNumToLoad { get; set; }
	public int tempChapterAccessed { get; set; }
	public string tempMenuContentRootToResume { get; set; }
	public Dictionary<string, List<object>> tempQueuedInfo { get; set; }
	public int tempStageMenuScrollScreenIndex { get; set; }
	public AppAccessArea tempCurrentAccessedAppArea { get; set; }
	public List<string> tempMenuBreadCrumb { get; set; }
	public List<string> tempNavButtonBreadCrumb { get; set; }

	public bool isAppInitialized { get; set; }
	public GoogleAnalyticsV3 googleAnalytics { get; set;}
	// Use this for initialization

    void Awake()
	{
       // A duplicate placed in a scene removes itself, so the existing instance keeps its state.
       if (instance)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
	}

    public void loadPlayerData()
    {
        playerData = DataManager.Load<PlayerData>("playerData");
        
        // The secure data loads itself when constructed, so it is created only when none exists;
        // an existing object is kept as it is.
        if(securePlayerData == null) {
       	securePlayerData = new SecurePlayerData();
       }
		
        // With nothing saved yet, a fresh PlayerData is created and written at once, so the next
        // load finds it.
        if (playerData == null)
        {
            playerData = new PlayerData();
            this.savePlayerData();
        }
    }

    public void savePlayerData()
    {
        DataManager.Save<PlayerData>("playerData", playerData);
       if(securePlayerData != null) {
				securePlayerData.save();
		}
		DataManager.ForceSaveData();
    }

    public PlayerData getPlayerData()
    {
        if (playerData == null)
        {
            this.loadPlayerData();
        }

        return playerData;
    }

	public void addMessageToQueue (string messageType, object messagePayload)
	{
		if (messagePayload == null) {
			return;
		}

		if (tempQueuedInfo == null) {
			tempQueuedInfo = new Dictionary<string, List<object>> ();
		}

		if (tempQueuedInfo.ContainsKey (messageType) == false && messagePayload != null) {
			tempQueuedInfo.Add (messageType, new List<object> ());
		}
		
		// Payloads of one type collect in arrival order; a null payload was already dropped at the
		// top.
		tempQueuedInfo [messageType].Add (messagePayload);
	}

	/// <summary>
	/// Returns the oldest payload of a type, the one at position 0, without removing it. It returns
	/// null when the queue, the type or its list is missing or empty. Call
	/// consumeLatestMessageFromQueue to remove that payload.
	/// </summary>
	public object getLatestMessageFromQueue (string messageType)
	{
		if (tempQueuedInfo == null) {
			return null;
		}

		if (tempQueuedInfo.ContainsKey (messageType) == false) {
			return null;
		}

		if (tempQueuedInfo [messageType] != null) {
			if (tempQueuedInfo [messageType].Count > 0) {
				return tempQueuedInfo [messageType][0];
			} else {
				return null;
			}
		} else {
			return null;
		}
	}

	public void consumeLatestMessageFromQueue (string messageType)
	{
		if (tempQueuedInfo == null) {
			return;
		}

		if (tempQueuedInfo.ContainsKey (messageType) == false) {
			return;
		}

		tempQueuedInfo [messageType].RemoveAt (0);
	}

	/// <summary>
	/// Sets one unlock flag chosen by item type and returns true only when that flag changed from
	/// locked to unlocked. A null chest, an id at or past the array end, an already unlocked item
	/// or another item type returns false. Nothing is saved here, so savePlayerData must follow for
	/// the change to persist.
	/// </summary>
	public bool unlockChestItem(ChestUnlockable chestItem)
	{
		if (chestItem == null) {
			return false;
		}

		if (chestItem.itemType == ChestUnlockable.ItemType.AVATAR_SKIN)
		{
			if (chestItem.itemId < securePlayerData.itemUnlockAvatar.Length) {
				if (securePlayerData.itemUnlockAvatar[chestItem.itemId] == false) {
					securePlayerData.itemUnlockAvatar[chestItem.itemId] = true;
					return true;
				}
			}
		}
		else if (chestItem.itemType == ChestUnlockable.ItemType.CARRIAGE_SKIN)
		{
			if (chestItem.itemId < securePlayerData.itemUnlockCarriage.Length) {
				if (securePlayerData.itemUnlockCarriage[chestItem.itemId] == false) {
					securePlayerData.itemUnlockCarriage[chestItem.itemId] = true;
					return true;
				}
			}
		}
		else if (chestItem.itemType == ChestUnlockable.ItemType.CHARACTER)
		{
			if (chestItem.itemId < securePlayerData.charactersUnlocked.Length) {
				if (securePlayerData.charactersUnlocked[chestItem.itemId] == false) {
					securePlayerData.charactersUnlocked[chestItem.itemId] = true;
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Ids at or past the array end count as locked; with 20 slots, id 20 returns false.
	/// </summary>
	public bool isAvatarUnlocked(int itemId) {
		if (itemId < securePlayerData.itemUnlockAvatar.Length) {
			return securePlayerData.itemUnlockAvatar[itemId];
		}

		return false;
	}
	public bool isCarriageUnlocked(int itemId) {
			if (itemId < securePlayerData.itemUnlockCarriage.Length) {
				return securePlayerData.itemUnlockCarriage[itemId];
			}

		return false;
	}

}
