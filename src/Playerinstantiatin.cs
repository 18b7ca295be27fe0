using UnityEngine;

public class Playerinstantiatin : MonoBehaviour {

	public GameObject Playertoinstantiate;

	// Use this for initialization
	void Awake () {

		// Spawns the car at this marker's pose in Awake, so it exists before any Start runs.
		GameObject player = Instantiate(Playertoinstantiate,transform.position,transform.rotation) as GameObject;
		
		//---------------------------------------------- to stick to the tracks
		if(transform.parent!=null){
			player.transform.parent = transform.parent;
		}		
	}

}
