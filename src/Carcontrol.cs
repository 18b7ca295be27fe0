/*
 * Holds a car's top speed and a link to its CarParticles.
 */
using UnityEngine;

public class Carcontrol : MonoBehaviour {

	public CarParticles carParticles;
	public float Maxspeed;
}
