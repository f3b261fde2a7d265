/*
 * Teleports the player between paired warps when the player stands exactly on a warp's grid cell.
 * The destination is found by warpId among objects tagged LevelWarp, and the player is queued to
 * its grid cell with its exit direction. Both the source and the destination set justWarped, so
 * the arriving player is not sent straight back. The flag is cleared again when a collider leaves
 * the trigger.
 */
using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class LevelWarp : MonoBehaviour {
    public int warpId;
    public int destinationId;
    public PlayerDirection exitDirection = PlayerDirection.NULL;
    public WarpPortalParticle particle;

    private bool justWarped;
    private int gridPosX;
    private int gridPosY;


    
	// Use this for initialization
	void Start () {
        // Grid cells are the truncated absolute local position; for example, (3.0, −5.0) becomes
        // cell (3, 5).
        gridPosX = (int)Mathf.Abs(this.transform.localPosition.x);
        gridPosY = (int)Mathf.Abs(this.transform.localPosition.y);
    }
	
	// Update is called once per frame
	void Update () { 
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other != null && !justWarped)
        {
            PlayerMovement player = other.gameObject.GetComponent<PlayerMovement>();
            if (player != null)
            {
                if(player.isInWarp)
                {
                    return;
                }

                int playerGridPosX = player.currentGridX;
                int playerGridPosY = player.currentGridY;

                // Overlapping the trigger is not enough, because the player's grid cell must match
                // this warp's cell.
                if(playerGridPosX == gridPosX && playerGridPosY == gridPosY)
                {
                    player.getGameManager().warpUsage++;
                    goToWarpPoint(player, destinationId);
                    justWarped = true;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Any collider leaving the trigger re-arms the warp, not only the player.
        justWarped = false;
    }

    void goToWarpPoint(PlayerMovement objToWarp, int destId)
    {
        GameObject[] warpObjs = GameObject.FindGameObjectsWithTag("LevelWarp");
        for(int i=0; i < warpObjs.Length; i++)
        {
            LevelWarp warp = warpObjs[i].GetComponent<LevelWarp>();
            if(warp != null)
            {
                if(warp.warpId == destId)
                {
                    int xDest = (int)Mathf.Abs(warp.transform.localPosition.x);
                    int yDest = (int)Mathf.Abs(warp.transform.localPosition.y);
                    // Marking the destination stops its own stay check from warping the player
                    // back on arrival.
                    warp.justWarped = true;
                    objToWarp.queueWarp(xDest, yDest, warp.exitDirection);
                    // Only the first warp with a matching id is used. If none matches, nothing is
                    // queued.
                    break;
                }
            }
        }
        
    }
}
