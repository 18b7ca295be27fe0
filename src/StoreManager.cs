using UnityEngine;

public class StoreManager : MonoBehaviour {

	// The coins the store holds.
	public static int SHOWCOINS(){
		return PlayerPrefs.GetInt("Coins");
	}
}
