/*
 * Holds a car's AI state flags and, each frame while Playercontrols.Mee is set and not destroyed,
 * the straight-line distance to that car; Awake stores the instance in Mee.
 */
using UnityEngine;

public class AIcopcontrol : MonoBehaviour {

	public static AIcopcontrol Mee;
	public float Distanceofplayer;
	public GameObject Targetobject,Secondarytarget;
	public bool Iscop,Ismoving,Isdragdelay;
	public enum Copstate{Forward,Left,Right};
	public Copstate Copdirection;

	void Awake () {
		Mee = this;
	}

	void Update () {
		if(Playercontrols.Mee){
			Distanceofplayer = Vector3.Distance(transform.position,Playercontrols.Mee.transform.position);
		}
	}
}
