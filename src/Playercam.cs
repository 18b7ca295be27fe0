/*
 * Awake stores the instance in Mee for other scripts to reach.
 */
using UnityEngine;

public class Playercam : MonoBehaviour {

	public static Playercam Mee;

	void Awake () {
		Mee = this;
	}
}
