/*
 * A lazily created singleton that loads a prefab and indexes its spriteList by sprite name.
 * getSprite returns null for unknown names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class SpriteCollection : MonoBehaviour {

	[SerializeField]
	public List<string> spritePaths;
	
	public List<Sprite> spriteList;
	private Dictionary<string, Sprite> spritesDict;

	// singleton
	private static SpriteCollection instance = null;
	public static SpriteCollection Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject scInstance = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/SpriteCollection");
				instance = scInstance.GetComponentInChildren<SpriteCollection>();
                // The dictionary must be built before getSprite is called, so it is built here,
                // right after creation.
                instance.initSpriteCollection();
				instance.gameObject.name = "singleton_spritecollection";
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		// Instantiation runs Awake before instance is assigned, so the singleton's own object
		// survives, while any later copy destroys itself.
		if(instance)
		{
            GameObject.Destroy(this.gameObject);
		}
	}

    void initSpriteCollection()
    {
        spritesDict = new Dictionary<string, Sprite>();
        initList(spriteList);
    }
    void initList(List<Sprite> sprLst)
    {
        for (int i = 0; i < sprLst.Count; i++)
        {
            // When two sprites share a name, the first one in the list is kept.
            if (!spritesDict.ContainsKey(sprLst[i].name))
            {
                spritesDict.Add(sprLst[i].name, sprLst[i]);
            }

        }
    }

    public Sprite getSprite(string name)
    {
        if (spritesDict.ContainsKey(name))
        {
            return spritesDict[name];
        }
        return null;
    }

}
