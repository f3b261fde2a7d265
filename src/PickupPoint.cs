using UnityEngine;

/// <summary>
/// Holds per-spot pickup data only; Start and Update are empty.
/// </summary>
public class PickupPoint : MonoBehaviour {

    /// <summary>
    /// NONE marks a point whose item never shows; ON_PICKUP_RANDOM shows it on a random pickup.
    /// </summary>
    public enum ShowCondition { ON_PICKUP_RANDOM, NONE };

    public int destId;
    public string pickupId;
    public bool isVip;
    public string prefabName;
    public ShowCondition showCondition;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

}
