using UnityEngine;

public class Loading : MonoBehaviour {

	/// <summary>
	/// The scene to load, set by Premenu.GotoLevel.
	/// </summary>
	public static string Levelname;

	void Start () {
		Application.LoadLevel(Levelname);
	}
}
