using UnityEngine;

public class EnemyCar : MonoBehaviour {

	public bool Isfollow = true;

	// Takes the car out of the race.
	public void CarExplosion(){
		gameObject.SetActive(false);
		Debug.Log("Exploded: "+name);
	}
}
