/*
 * Holds a grid cell, a facing direction and an immediate flag as one mutable record; copyInfo
 * overwrites all four fields, and ToString prints every field except the direction.
 */
using UnityEngine;

public class MoveInfo
{
    public int gridX;
    public int gridY;
    public PlayerDirection direction;
    public bool isImmediate;

    public MoveInfo(int x, int y, PlayerDirection dir, bool isImmediateMove = false)
    {
        gridX = x;
        gridY = y;
        direction = dir;
        isImmediate = isImmediateMove;
    }

    public void copyInfo(MoveInfo from)
    {
        gridX = from.gridX;
        gridY = from.gridY;
        direction = from.direction;
        isImmediate = from.isImmediate;
    }

    public override string ToString()
    {
        return "(X: " + gridX + ", Y:" + gridY + ", Immediate: " + isImmediate.ToString() + ")";
    }
}
