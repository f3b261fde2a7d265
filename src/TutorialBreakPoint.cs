/*
 * Shows a tutorial step when the player reaches this point after the game intro. It pauses the
 * game, displays breakId through TutorialManager and marks the point exhausted, so the step is
 * shown only once. It then spawns passengers at the listed pickup points and reactivates the
 * listed tutorial points, which lets points chain one after another. Points set to NONE start
 * deactivated and stay silent until something else clears isDeactivated.
 */
using System.Xml.Serialization;
using System;

using UnityEngine;
using PathologicalGames;

public class TutorialBreakPoint : MonoBehaviour {

    public enum ShowCondition { ALWAYS, NONE }

    public string breakId;

    //this is used when the break point instructions has been shows such that we can't execute the instruction again.
    public bool isExhausted;

    public string[] pickupPointsToUnlock;
    public string[] tutorialPointsToUnlock;

    public ShowCondition showCondition;

    public bool isDeactivated;

    void Awake()
    {
        //ALWAYS == 0       NONE == 1     deactivate from the start when set to NONE.
        if(showCondition == ShowCondition.NONE)
        {
            isDeactivated = true;
        }
    }


    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        
    }

    void OnTriggerStay2D(Collider2D other)
    {
        // An exhausted point never fires again, and a deactivated one waits until another point or
        // a drop-off reactivates it.
        if(isExhausted || isDeactivated)
        {
            return;
        }

        if (other != null)
        {
            PlayerMovement player = other.gameObject.GetComponent<PlayerMovement>();
            if (player != null)
            {
                // Steps are held back until the intro has ended, and are retried on later stay
                // frames.
                if(!player.getGameManager().isGameIntroEnded)
                {
                    return;
                }

                if(isSpecialTriggerPreventionConditionActive(player))
                {
                    return;
                }

                player.getGameManager().pauseGame(true);
                TutorialManager.Instance.displayStep(breakId);
                // Set right after the step is shown, so later stay frames return at the top check.
                isExhausted = true;

                //unlock pickup point if needed
                if (pickupPointsToUnlock != null)
                {
                    for (int j = 0; j < pickupPointsToUnlock.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(pickupPointsToUnlock[j]))
                        {
                            PickupPoint point = player.getGameManager().getPickupPointFromId(pickupPointsToUnlock[j]);
                            if (point != null)
                            {
                                // Unlike drop-off unlocking, the timer passed here is always 0,
                                // even for VIP points.
                                player.getGameManager().generateNextPassenger(point, point.isVip, false, null, true, 0, true);
                            }
                        }
                    }
                }

                //unlock tutorial point if needed
                if (tutorialPointsToUnlock != null)
                {                 
                    for (int j = 0; j < tutorialPointsToUnlock.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(tutorialPointsToUnlock[j]))
                        {
                            TutorialBreakPoint point = player.getGameManager().getTutorialBreakPointFromId(tutorialPointsToUnlock[j]);
                            if (point != null)
                            {
                                point.isDeactivated = false;

                            }
                        }
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
    }

    /// <summary>
    /// Returns true only on the first stage for break point "tut1-8" while no VIP has been created
    /// yet, so that step waits for a VIP.
    /// </summary>
    bool isSpecialTriggerPreventionConditionActive(PlayerMovement player)
    {
        if( player.getGameManager().stageIdZeroIndex == 0)
        {
            if( String.Compare(breakId, "tut1-8") == 0)
            {
                if( player.getGameManager().getVipCreated())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }
}
