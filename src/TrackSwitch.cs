/*
 * Tracks which seekers have used this switch and sets destroyFlag once the last passenger of a
 * train has passed through. The player collider is ignored, and a passenger with no backPassenger
 * counts as the tail.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

using UnityEngine;
using PathologicalGames;

public class TrackSwitch : MonoBehaviour {

    public int switchId;
    public PlayerDirection storedDirection;

    private bool destroyFlag;
    private bool isLastPassengerTriggered;

    /// <summary>
    /// -1 serves as the default seeker id.
    /// </summary>
    public int seekerId = -1;
    public List<int> expendedSeekers = new List<int>();

    
    
	// Use this for initialization
	void Start () {
        
	}

    public void addSeekerAsExpended(int sid)
    {
        expendedSeekers.Add(sid);
    }

    public bool isSeekerMarkedAsExpended(int sid)
    {
        return expendedSeekers.Contains(sid);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The player never arms the switch; only passengers can.
        if (other.tag.Equals("Player"))
        {
            return;
        }
        Passenger p = other.gameObject.GetComponent<Passenger>();
        if(p != null)
        {
            if(p.backPassenger == null)
            {
                // Armed only by the tail, so middle passengers leaving the trigger do not end the
                // switch's use.
                isLastPassengerTriggered = true;
            }
        }
        
    }

    void OnTriggerStay2D(Collider2D other)
    {
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // The flag is set when the tail, having entered, leaves again.
        Passenger p = other.gameObject.GetComponent<Passenger>();
        if(isLastPassengerTriggered && p != null && p.backPassenger == null)
        {
            forceDestroy();
        }
    }

    public void forceDestroy()
    {
        // This only sets the flag.
        destroyFlag = true;
    }
}
