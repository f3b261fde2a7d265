/*
 * Holds one group of rascal spawn points keyed by point id, the rascal placed at them, and that
 * rascal's timers. Each cluster draws its own swap interval of 12 to 18 seconds and its reappear
 * delay of 15 to 25 seconds when it is created.
 */
using UnityEngine;
using System.Collections.Generic;

public class RascalCluster {
    public int clusterId;
    public Dictionary<int, RascalPoint> rascalPoints;
    public Passenger rascalAvatar;
    public bool isVisibleOnStart;
    public float swapPointsDuration;
    public float reappearDuration;
    public bool isCurrentlyWaitingToReappear;
    public float timer;
    public float currentRascalPoint;
    
    public RascalCluster(int id){
        clusterId = id;
        swapPointsDuration = Random.Range(12f, 18f);
		reappearDuration = Random.Range(15f, 25f);
    }
    
    public void addRascalPoint(RascalPoint pt){
        if(rascalPoints == null){
            rascalPoints = new Dictionary<int, RascalPoint>();
        }
        // A point whose id is already present is ignored, and the first one stays.
        if(!rascalPoints.ContainsKey(pt.pointId)){
            rascalPoints.Add(pt.pointId, pt);
        }
    }
}
