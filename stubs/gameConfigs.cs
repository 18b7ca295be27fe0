// Stand-in for the ad/config service behind gameConfigs: it logs each request and shows nothing.
using UnityEngine;

public class gameConfigs : MonoBehaviour {

	public static gameConfigs mee;
	public static string MENU_page = "MENU_page";

	void Awake(){
		mee = this;
	}

	public void runActions(string page, int a, int b){
		Debug.Log("gameConfigs.runActions(" + page + ", " + a + ", " + b + ")");
	}
}
