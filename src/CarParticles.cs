/*
 * Holds two particle systems, which Carcontrol reaches through its carParticles field.
 */
using UnityEngine;

public class CarParticles : MonoBehaviour {

	public ParticleSystem shiftParticle1,shiftParticle2;
}
