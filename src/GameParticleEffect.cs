/*
 * Restarts all particle systems under this object: play collects them together with their
 * children, and a coroutine stops each one, waits one frame, then plays each one again.
 */
using UnityEngine;
using System.Collections;

public class GameParticleEffect : MonoBehaviour {

	public GameParticleEffect () {
	}

	private void Start () {
	
	}

	private void Update () {
	
	}

	public void play(){
		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem> ();
		StartCoroutine(delayParticle(particles));
	}

	private IEnumerator delayParticle(ParticleSystem[] particles){
		for ( var i = 0; i < particles.Length; i++ ){
			particles[ i ].Stop( true );
		}

		yield return null;

		for ( var i = 0; i < particles.Length; i++ ){
			particles[ i ].Play( true );
		}
	}
}
