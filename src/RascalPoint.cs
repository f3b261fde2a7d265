using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class RascalPoint : MonoBehaviour {
    public int clusterId;
    public int pointId { get; private set; }
    public Vector3 gameGridPos { get; private set; }
    /// <summary>
    /// Has no setter in this class, so it stays at its default unless set inside the class.
    /// </summary>
    public float timer { get; private set; }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void setPointId(int id)
    {
        pointId = id;
    }

    public void setGridPos(Vector3 vec)
    {
        gameGridPos = vec;
    }
}
