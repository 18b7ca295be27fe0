/*
 * Holds the HUD's coin count, coin text and two side objects; Awake stores the instance in Mee.
 */
using UnityEngine;

public class UIcontrol : MonoBehaviour {

	public static UIcontrol Mee;
	public int Coinscollected;
	public TextMesh Coins;
	public GameObject Leftside,Rightside;

	void Awake () {
		Mee = this;
	}
}
