/*
 * Advances every child particle system by real elapsed time each frame without restarting it, so
 * the effects keep moving when the game's time scale is slowed or zero.
 */
using UnityEngine;

public class GameParticleEffectIgnoreTimescale : MonoBehaviour {
	
	private double lastTime;
	private ParticleSystem[] particle;
	
	private void Awake () {
		particle = GetComponentsInChildren<ParticleSystem>();
	}
	
	private void Start () {
		lastTime = Time.realtimeSinceStartup;
	}
	
	private void Update () {
		float sec = Time.realtimeSinceStartup - (float)lastTime;

		for( int i=0 ; i<particle.Length ; i++ ){
            particle[i].Simulate(sec, true, false);
		}
		lastTime = Time.realtimeSinceStartup;
	}
}
