using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.UI;

/*
 * This script adds the light to the player when the stage starts.
 * 
 */
public class StageLighting : MonoBehaviour {
    private PlayerMovement player;
	// Use this for initialization
	void Start () {
        // The light is added only when a tagged Player with PlayerMovement exists at Start;
        // otherwise nothing happens.
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        if (playerObject != null)
        {
            player = playerObject.GetComponent<PlayerMovement>();
            if (player != null)
            {
                player.addPlayerLight();
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
