/*
 * Builds, once, a two-dimensional table of grid node positions from the mesh under the "Ground"
 * object and serves them by column and row. Each triangle contributes the midpoint of its longest
 * edge, which for a square split along its diagonal is the square's centre. Distinct x values,
 * ascending, become column indices and distinct y values, descending, become row indices, so row 0
 * is the top. initGridInfo must run before getGridVector or the size methods, since gridNodes
 * stays null until then.
 */
using UnityEngine;

using System.Collections.Generic;

public class PathManager : MonoBehaviour {
    // Singleton
    static PathManager instance = null;
    public static PathManager Instance
    {
       get{
		
			// The first access creates a host object that persists across scene loads.
			if (instance == null)
			{
				// Create object and attach this script
					GameObject go = new GameObject();
					instance = go.AddComponent<PathManager>();
                    go.name = "singleton_pathmanager";
                    DontDestroyOnLoad(go);
			}
		
			return instance;
	}
		
}

    public GameObject gridParent;
    public Vector3[,] gridNodes;

    void Awake()
    {
        //Check if instance already exists and destroy it if true
        if (instance)
        {
            // The duplicate's GameObject is destroyed and the existing instance is kept.
            Destroy(this.gameObject);
            // Returning here keeps the existing instance from being overwritten by the duplicate.
            return;
        }

        //Set instance to this instance
        instance = this;
    }
 

    public void initGridInfo()
    {
        var gridParentObj = GameObject.Find("Ground");
        // Without a "Ground" object, gridNodes keeps its previous value, which is null on first
        // use.
        if (gridParentObj != null)
        {
            gridParent = gridParentObj;
            MeshFilter meshFilter = gridParent.GetComponentInChildren<MeshFilter>();
            Mesh mesh = meshFilter.mesh;

            int[] triIndex = mesh.triangles;
            List<Vector3> triVertices = new List<Vector3>();
            List<float> xPos = new List<float>();
            List<float> yPos = new List<float>();
            for (int i = 0; i < triIndex.Length; i = i + 3)
            {
                Vector3 v1 = mesh.vertices[triIndex[i]];
                Vector3 v2 = mesh.vertices[triIndex[i + 1]];
                Vector3 v3 = mesh.vertices[triIndex[i + 2]];

                float d1 = Vector3.Distance(v1, v2);
                float d2 = Vector3.Distance(v2, v3);
                float d3 = Vector3.Distance(v3, v1);

                Vector3 midPoint = Vector3.zero;

                // A longest edge must be strictly longer than both others; on a tie, midPoint
                // stays zero. Example: legs 1 and 1 with hypotenuse 1.414 give the hypotenuse
                // midpoint, which is the unit square's centre.
                if (d1 > d2 && d1 > d3)
                    midPoint = (v1 + v2) / 2;

                if (d2 > d1 && d2 > d3)
                    midPoint = (v2 + v3) / 2;

                if (d3 > d1 && d3 > d2)
                    midPoint = (v3 + v1) / 2;

                // offset with parent object position
                midPoint = midPoint + this.gridParent.transform.position;
                // Both triangles of a square share the diagonal, so their identical midpoint is
                // stored once. Vector3 Equals compares exactly.
                if (!triVertices.Contains(midPoint))
                    triVertices.Add(midPoint);

                if (!xPos.Contains(midPoint.x))
                    xPos.Add(midPoint.x);

                if (!yPos.Contains(midPoint.y))
                    yPos.Add(midPoint.y);
            }

            // sort x and y val
            xPos.Sort();
            yPos.Sort();
            var revYPos = new List<float>();
            // After the reversal, index 0 holds the largest y, the top row.
            for (int i = yPos.Count - 1; i >= 0; i--)
            {
                revYPos.Add(yPos[i]);
            }
            yPos = revYPos;

            var xPosDict = new Dictionary<float, int>();
            var yPosDict = new Dictionary<float, int>();

            for (int i = 0; i < xPos.Count; i++)
            {
                // The lists are already distinct, so every value gets its own index here.
                if (!xPosDict.ContainsKey(xPos[i]))
                    xPosDict.Add(xPos[i], i);
            }

            for (int i = 0; i < yPos.Count; i++)
            {
                if (!yPosDict.ContainsKey(yPos[i]))
                    yPosDict.Add(yPos[i], i);
            }

            // store nodes
            this.gridNodes = new Vector3[xPosDict.Count, yPosDict.Count];
            foreach (Vector3 vert in triVertices)
            {
                gridNodes[xPosDict[vert.x], yPosDict[vert.y]] = vert;
            }
        }
    }

    public Vector3 getGridVector(int x, int y)
    {
        // Out-of-range indices return Vector3.zero, which is indistinguishable from an empty cell
        // or a node at the origin.
        if (x >= 0 && y >= 0 && getGridSizeX() > x && getGridSizeY() > y)
        {
            return gridNodes[x, y];
        }
        else
            return Vector3.zero;
    }

    public int getGridSizeX()
    {
        // This throws if initGridInfo has not yet filled gridNodes.
        return gridNodes.GetLength(0);
    }

    public int getGridSizeY()
    {
        return gridNodes.GetLength(1);
    }
}
