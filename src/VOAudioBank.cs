/*
 * A lazily created singleton that loads a prefab and indexes its voClipList by clip name.
 * getAudioClip returns null for unknown names.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class VOAudioBank : MonoBehaviour {

	[SerializeField]
	public List<string> paths;

	public List<AudioClip> voClipList;

	private Dictionary<string, AudioClip> voClipDict;

	// singleton
	private static VOAudioBank instance = null;
	public static VOAudioBank Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject o = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/VOAudioBank");
				instance = o.GetComponentInChildren<VOAudioBank>();
                // The dictionary must be filled before getAudioClip is called, so it is filled
                // right after creation.
                instance.initBank();
				instance.gameObject.name = "singleton_voaudiobank";
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		// Awake runs during instantiation, before instance is set, so only copies created later
		// destroy themselves.
		if(instance)
		{
            GameObject.Destroy(this.gameObject);
		}
	}

    void initBank()
    {
        voClipDict = new Dictionary<string, AudioClip>();
        initList(voClipList);
    }

    void initList(List<AudioClip> lst)
    {
        for (int i = 0; i < lst.Count; i++)
        {
            // When two clips share a name, the first one in the list is kept.
            if (!voClipDict.ContainsKey(lst[i].name))
            {
                voClipDict.Add(lst[i].name, lst[i]);
            }

        }
    }

    public AudioClip getAudioClip(string name)
    {
        if (voClipDict.ContainsKey(name))
        {
            return voClipDict[name];
        }
        return null;
    }



    
}
