using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class WarpPortalParticle : MonoBehaviour {

    public ParticleSystem outerFrameParticle;
    public ParticleSystem particle;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Changes apply only to particles emitted after the call.
    /// </summary>
    public void setOuterFrameColor(Color c)
    {
        outerFrameParticle.startColor = c;
    }

    public void setColor(Color c)
    {
        particle.startColor = c;
    }
    
}
