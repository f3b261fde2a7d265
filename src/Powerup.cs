using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

/// <summary>
/// Data holder only; it has no behaviour of its own.
/// </summary>
public class Powerup : MonoBehaviour {

    public string statType;
    public int value;
    public float cooldown;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
