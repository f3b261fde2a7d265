/*
 * Places one rascal per cluster of spawn points and moves it over time. init groups the spawn
 * points by cluster id, numbers the points of each cluster from 0 in the order given, stores their
 * grid positions, and spawns a rascal at a random point of each cluster with a uid that maps back
 * to the cluster. Update runs updateStatus while spawnPoints is non-empty, and updateStatus uses
 * the clusterDict built by init. It counts each cluster's timer down while its rascal is not on
 * board, then moves the rascal to another random point or brings it back after a drop-off.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public partial class RascalSpawner : MonoBehaviour {
    public Dictionary<int, RascalCluster> clusterDict;
    /// <summary>
    /// Maps a rascal's uid to its cluster id, so a drop-off or reset can find the cluster.
    /// </summary>
    public Dictionary<string, int> passengerRascalPointDict;
    public GameObject[] spawnPoints;
    private bool isRascalShownFirstTime; // make rascal silent on first show
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(spawnPoints != null && spawnPoints.Length > 0){
            updateStatus(Time.deltaTime);
        }	
	}
    
    public void init(GameManager gameManager, GameObject[] spawnPts){
        spawnPoints = spawnPts;
        if(spawnPoints == null){
            return;
        }
        if(spawnPoints.Length <= 0){
            return;
        }
        
        clusterDict = new Dictionary<int, RascalCluster>();
        passengerRascalPointDict = new Dictionary<string, int>();
        // This holds the next number per cluster. Numbers run 0, 1, 2 and so on within a cluster,
        // matching the index range that Random.Range(0, Count) picks from below.
        Dictionary<int, int> clusterDictPtIdx = new Dictionary<int, int>();


        for(int i = 0; i < spawnPoints.Length; i++){
            // The absolute local x and y are truncated to grid cells, so (3.7, -5.2) becomes cell
            // (3, 5).
            int gridX = (int) Mathf.Abs(spawnPoints[i].transform.localPosition.x);
            int gridY = (int) Mathf.Abs(spawnPoints[i].transform.localPosition.y);
            Vector3 gamePos = PathManager.Instance.getGridVector(gridX, gridY);
            // Every spawn point needs a RascalPoint component.
            RascalPoint rascPt = spawnPoints[i].GetComponent<RascalPoint>();
            int idx = -1;
            if(clusterDictPtIdx.ContainsKey(rascPt.clusterId)){
                idx = clusterDictPtIdx[rascPt.clusterId];
                clusterDictPtIdx[rascPt.clusterId]++;
            }else{
                idx = 0;
                clusterDictPtIdx.Add(rascPt.clusterId, 1);
            }

            rascPt.setPointId(idx);
            rascPt.setGridPos(gamePos);
            
            if(!clusterDict.ContainsKey(rascPt.clusterId)){
                RascalCluster rasClust = new RascalCluster(rascPt.clusterId);
                rasClust.addRascalPoint(rascPt);
                clusterDict.Add(rascPt.clusterId, rasClust);
            }else{
                clusterDict[rascPt.clusterId].addRascalPoint(rascPt);
            }
        }
        // add in rascal avatars now
        foreach(KeyValuePair<int, RascalCluster> kvp in clusterDict){
            RascalCluster rascalCluster = kvp.Value;
            RascalPoint initialRasPoint = rascalCluster.rascalPoints[  Random.Range(0, rascalCluster.rascalPoints.Count) ];

            rascalCluster.currentRascalPoint = initialRasPoint.pointId;
            GameObject go = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/Passengers/passenger_rascal", gameManager.gameObject.transform);
            go.transform.position = initialRasPoint.gameGridPos;
            Passenger pc = go.GetComponent<Passenger>();
            pc.setGameManager(gameManager);
            pc.uid = "rascal_" + rascalCluster.clusterId;
            pc.setFrozenStatus(false, 0f);
            pc.setColorCode(new Color(0.13f, 0.13f, 0.13f));
            pc.passengerType = PassengerType.RASCAL;
            // The immediate path just unfreezes the rascal and makes it visible, with no effect or
            // sound.
            showRascal(pc, true, true, false);
            rascalCluster.rascalAvatar = pc;
            // Uids stay unique because each comes from a different cluster key.
            passengerRascalPointDict.Add(pc.uid, rascalCluster.clusterId);
        }
    }
    
    private void showRascal(Passenger r, bool isVisible, bool isImmediate = false, bool playSfx = true){
        if(isImmediate){
            r.isFrozen = !isVisible;
            r.setVisible(isVisible);
        }else{
            if(isVisible){
                // The first animated appearance from this spawner is forced silent, and later ones
                // follow playSfx.
                if(!isRascalShownFirstTime){
                    playSfx = false;
                    isRascalShownFirstTime = true;
                }
                doRascalAppearanceEffect(r, playSfx);
            }else{
                doRascalDisappearanceEffect(r, playSfx);
            }
        }
    }
    
    public void updateStatus(float deltaTime){
        foreach(KeyValuePair<int, RascalCluster> kvp in clusterDict){
            RascalCluster rascalCluster = kvp.Value;
            // While the rascal is being carried, its cluster timer is paused.
            if(!rascalCluster.rascalAvatar.isOnboard){
                rascalCluster.timer -= deltaTime;	
                // The timer starts at 0, so the first update already picks a point. With three
                // points there is a one in three chance of picking the current point, and then the
                // rascal stays where it is.
                if(rascalCluster.timer <= 0){
                    if(rascalCluster.isCurrentlyWaitingToReappear){
                        showRascal(rascalCluster.rascalAvatar, true);
                        rascalCluster.isCurrentlyWaitingToReappear = false; 
                    }else{
                        RascalPoint rasPoint = rascalCluster.rascalPoints[  Random.Range(0, rascalCluster.rascalPoints.Count) ];
                        if(rascalCluster.currentRascalPoint != rasPoint.pointId){
                            // The rascal is hidden at once, moved, then animated in, so it appears
                            // at the new point.
                            showRascal(rascalCluster.rascalAvatar, false, true);
                            rascalCluster.currentRascalPoint = rasPoint.pointId;
                            rascalCluster.rascalAvatar.gameObject.transform.position = rasPoint.gameGridPos;
                            showRascal(rascalCluster.rascalAvatar, true);
                        }
                    }
                    // The timer also resets after a reappearance, so the next move comes one swap
                    // interval later.
                    rascalCluster.timer = rascalCluster.swapPointsDuration;
                }
            }
        }

    }
    
    public void dropoffRascal(Passenger r){
        // The uid must belong to a rascal created by init, or the lookup finds no cluster.
        int clusterId = passengerRascalPointDict[r.uid];
        RascalCluster rCluster = clusterDict[clusterId];

		// The rascal is hidden at a random point of its cluster and kept out of sight for
		// reappearDuration seconds, after which updateStatus shows it again.
		resetRascal(r, false, rCluster);
		rCluster.isCurrentlyWaitingToReappear = true;
		rCluster.timer = rCluster.reappearDuration;
    }
    
    /// <summary>
    /// Clears the rascal's movement, boarding links and seat hog time, moves it to a random point
    /// of its cluster, and sets its visibility at once. When no cluster is passed in, the cluster
    /// is found through the uid.
    /// </summary>
    public void resetRascal(Passenger r, bool isVisible, RascalCluster rascalCluster = null){
        r.destroyMoveTween();
        r.characterState = CharacterState.Idle;
        r.setBoarding(false);
        r.frontPassenger = null;
        r.backPassenger = null;
        r.seatHogDuration = GameConfig.RASCAL_SEAT_HOG_DURATION;
        
        if(rascalCluster == null){
            rascalCluster = clusterDict[passengerRascalPointDict[r.uid]];
        }
        RascalPoint rasPoint = rascalCluster.rascalPoints[  Random.Range(0, rascalCluster.rascalPoints.Count) ];
		r.gameObject.transform.position = rasPoint.gameGridPos;
        showRascal(r, isVisible, true);
    }
    
    private void onRascalAppearanceEffectComplete(Passenger p){
       p.isFrozen = false;
    } 
    
    public void doRascalDisappearanceEffect(Passenger p, bool playSfx = true){
        for (int i = 0; i < p.idleSprites.Length; i++)
        {
            // Each idle sprite fades out over 0.85 seconds, and every sprite's completion callback
            // freezes and hides the rascal.
            p.idleSprites [i].DOFade (0f, 0.85f).OnComplete (() => { onRascalDisappearanceEffectComplete(p); });
        }
    }
    
    private void onRascalDisappearanceEffectComplete(Passenger p){
        p.isFrozen = true;
        p.setVisible(false);
    } 
}
