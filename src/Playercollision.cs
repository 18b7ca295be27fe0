using UnityEngine;

public class Playercollision : MonoBehaviour {

	public GameObject Turnobj;

	// Holds the turn that the car is in, for Playercontrols.Startdrift.
	void OnTriggerEnter(Collider col){
		if(col.GetComponent<Turnnow>()){
			Turnobj = col.gameObject;
		}
	}
}
