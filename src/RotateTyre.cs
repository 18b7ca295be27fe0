using UnityEngine;

public class RotateTyre : MonoBehaviour {
	
	public float speed = 10;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void MoveWheels(){
		// iTween RotateBy counts full turns: 10 turns every 3 s, looping after a 0.4 s delay until
		// StopWheels.
		iTween.RotateBy(gameObject,iTween.Hash("x",10,"time",3f,"delay",0.4f,"easetype",iTween.EaseType.linear,"looptype",iTween.LoopType.loop));
	}
	
	public void StopWheels(){
		
		iTween.Stop(gameObject);
	}	
	// Update is called once per frame
	void Update () {
	}
}
