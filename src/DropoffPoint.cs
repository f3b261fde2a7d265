/*
 * Scores the player's delivery at a drop-off point and then opens up the next parts of the level.
 * While the player stays in the trigger and is not mid-warp, OnTriggerStay2D disembarks every
 * matching passenger, sums and multiplies their scores, and reports combos to the game manager. It
 * then spawns passengers at the listed pickup points and reactivates the listed tutorial points.
 * The isTriggered flag limits this to once per visit, and OnTriggerExit2D clears it when the
 * player leaves. showFloatyText spawns pooled score text whose size grows with the score.
 */
using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class DropoffPoint : MonoBehaviour {

    /// <summary>
    /// Compared with each passenger's dropoffPoint to decide who gets off here.
    /// </summary>
    public int pointId;
    /// <summary>
    /// Ids resolved through the game manager; null or empty entries are skipped.
    /// </summary>
    public string[] pickupPointsToUnlock;
    public string[] tutorialPointsToUnlock;

    /// <summary>
    /// Set on the first qualifying stay frame and cleared only when the player exits. Because the
    /// early return below leaves the whole method, the unlocking further down also runs just once
    /// per visit.
    /// </summary>
    private bool isTriggered;

    /// <summary>
    /// The score must exceed lowRange before the floaty text grows, and highRange is the divisor
    /// for that growth.
    /// </summary>
    private int lowRange = 400;
    private int highRange = 2000;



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
        if (other != null)
        {
            PlayerMovement player = other.gameObject.GetComponent<PlayerMovement>();
            if (player != null)
            {
                if(player.isInWarp)
                {
                    return;
                }

                if(isTriggered)
                {
                    return;
                }

                isTriggered = true;


                // player is by default moving or is in pushback stage.
                // check all passengers from back to front if they are qualified to disembark.
                // work backwards so the distance to travel will be in reverse and we won't smash into the backmost train passenger
                int totalScore = 0;
                int totalNumPassengerDisembarked = 0;
                for (int i = player.passenger.Count - 1; i >= 0; i--)
                {
                    if(player.passenger[i].dropoffPoint == pointId)
                    {
                        int finalScore = player.passenger[i].disembarkRickshaw(player, true, true);
                        // A negative result means the passenger did not get off, so it adds
                        // neither to the score nor to the count.
                        if (finalScore > -1)
                        {
                            totalScore += finalScore;
                            totalNumPassengerDisembarked++;
                        }
                    }
                }

                // A combo needs two or more passengers; a single drop-off gets no combo or
                // slow-time effect.
                if(totalNumPassengerDisembarked >= 2)
                {
                    player.getGameManager().onComboDropoff(totalNumPassengerDisembarked);
                    player.getGameManager().doSlowTimeEffect(totalNumPassengerDisembarked);
                }
                // The sum is multiplied by the number of passengers dropped off. For example,
                // scores of 100 and 150 give 250 × 2 = 500, while a lone 100 stays 100.
                totalScore = totalScore * totalNumPassengerDisembarked;

                // When the total is zero, such as when nobody disembarked, no score update is
                // sent.
                if (totalScore > 0)
                {
                    player.getGameManager().updateScore(totalScore);
                }


                
            }

            //unlock pickup point if needed
            if(pickupPointsToUnlock != null && player != null)
            {
                for (int j = 0; j < pickupPointsToUnlock.Length; j++)
                {
                    if(string.IsNullOrEmpty(pickupPointsToUnlock[j]))
                    {
                        continue;
                    }

                    PickupPoint point = player.getGameManager().getPickupPointFromId(pickupPointsToUnlock[j]);
                    if (point != null)
                    {
                        if(point.isVip)
                        {
                            // VIP pickup points get the manager's VIP stay timer, and ordinary
                            // points get 0.
                            player.getGameManager().generateNextPassenger(point, point.isVip, false, null, true, player.getGameManager().vipRickshawStayTimer, true);
                        }
                        else
                        {
                            player.getGameManager().generateNextPassenger(point, point.isVip, false, null, true, 0, true);
                        }
                    }
                    
                }
            }

            //unlock tutorial point if needed
            if(tutorialPointsToUnlock != null && player != null)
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

    void OnTriggerExit2D(Collider2D other)
    {
        // Only the player leaving ends the visit.
        if (other.gameObject.GetComponent<PlayerMovement>() != null)
        {
            isTriggered = false;
        }
    }

    void showFloatyText(Transform textTransformParent, int score)
    {
        // The score above lowRange is taken as a fraction of highRange. A score of 1400 gives
        // (1400 − 400) / 2000 = 0.5, and any score of 400 or less gives 0.
        float sliderValue = (float)Mathf.Max(0, score - lowRange) / (float)highRange;
        GameObject textInstance = MojoHelper.Instance.createGameObjectPrefabFromPool("FloatyText", "GamePool", textTransformParent);
            
        textInstance.transform.localScale = new Vector3(0.032f, 0.032f, 1f);
        float originalScale = textInstance.transform.localScale.x;

        float offset = originalScale * sliderValue;
        // Growth is capped at 0.06. At 0.5 the scale is 0.032 + 0.016 = 0.048, while a score of
        // 3000 gives 0.032 + 0.0416 = 0.0736, which is clamped to 0.06.
        float clampScale = Mathf.Min(0.06f, originalScale + offset);

        textInstance.transform.localScale = new Vector3(clampScale, clampScale, 1f);

        textInstance.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1.3f);

        FloatyText floatyText = textInstance.GetComponent<FloatyText>();
        // The score is wrapped in a rich-text colour tag behind a dollar sign.
        floatyText.setAndPlay("$<color=#f1ff00>" + score + "</color>", Color.white);

        TransformConstraint cons = textInstance.GetComponent<TransformConstraint>();
        // A pooled instance may already carry a constraint from earlier use, so one is only added
        // when it is missing.
        if (cons == null)
        {
            cons = textInstance.AddComponent<TransformConstraint>();
        }
        cons.target = gameObject.transform;
  
        cons.constrainPosition = true;
        // Y is not written by the constraint, so the text keeps the lift of 2 units set on the
        // next line while following this point on the other axes.
        cons.outputPosY = false;
        textInstance.transform.position = this.transform.position + new Vector3(0, 2, 0);
    }
}
