using UnityEngine;

public class Missiondata : MonoBehaviour {

	public static Missiondata Obj;
	public int Totalcoins;
	public int Coinstarget = 100;
	public bool Coinmissiondone;

	void Awake () {
		Obj = this;
	}

	// The coin mission is done once, when Totalcoins reaches Coinstarget.
	public void Checkmissionstatus(string kind){
		if(kind == "Coin" && !Coinmissiondone && Totalcoins >= Coinstarget){
			Coinmissiondone = true;
			Debug.Log("Mission done: "+kind);
		}
	}
}
