using UnityEngine;

/// <summary>
/// Also runs in the editor, so the sorting layer shows without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class ParticleSortingLayer : MonoBehaviour {
	public string sortLayerName;
	public int sortLayerOrder;

	// Use this for initialization
	void Start () {
		// Uses the older particleSystem and renderer shortcut properties, and needs a
		// ParticleSystem on this object.
		this.particleSystem.renderer.sortingLayerName = sortLayerName;
		this.particleSystem.renderer.sortingOrder = sortLayerOrder;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
