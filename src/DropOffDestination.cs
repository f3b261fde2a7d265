/*
 * Holds an integer point id together with its GameObject, both set by the constructor.
 */
using UnityEngine;

public class DropOffDestination
{
	public int pointId;
	public GameObject dropOffGameObject;

	public DropOffDestination( int pId, GameObject obj )
	{
		pointId = pId;
		dropOffGameObject = obj;
	}
}
