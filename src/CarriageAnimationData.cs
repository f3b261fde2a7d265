using UnityEngine;

using System.IO.Compression;
using Prime31;

/// <summary>
/// Serializable so sprite lists can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class AnimationData
{
  public Sprite[] sprite;
}

/// <summary>
/// Singleton holding carriage frames per direction; the arrays are filled only in the Inspector, so
/// a lazily created instance has them all null.
/// </summary>
public class CarriageAnimationData : MonoBehaviour
{
	private static CarriageAnimationData instance = null;
	public static CarriageAnimationData Instance
	{ get
		{
			// Falls back to this if the start() method hasn't been called yet
			// if instance returns null, Unity is expected to return when the OnDestroy event is called
			// https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDestroy.html
			if (instance == null) {
						GameObject go = new GameObject();
						instance = go.AddComponent<CarriageAnimationData>();
				        go.name = "singleton_carriageanimationdata";
				        DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

     // Use this for initialization
	void Awake()
	{
       if (instance)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
	}


	/// <summary>
	/// Each array element holds one frame list.
	/// </summary>
	public AnimationData[] movingLeft;
	public AnimationData[] movingUp;
	public AnimationData[] movingDown;
	public AnimationData[] idling;

	// Update is called once per frame
	void Update ()
	{
	
	}
}
