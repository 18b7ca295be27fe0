using UnityEngine;

public class Playercontrols : MonoBehaviour {

	public static Playercontrols Mee;
	public GameObject[] EffectNew;
	public GameObject Coinsoundobj,Dustpartobj,Initialpos;
	public bool Isdouble,Isdrifting;
	public Carcontrol Vehicle;
	public Playercollision _Collsionref;
	public EnemyCar _AIcar;
	public float Totaldistance,Distancetravelled;
	public enum Carstate{Forward,Left,Right};
	public Carstate Direction;

	void Awake () {
		Mee = this;
	}

	// Distance from the start marker, which each turn moves to itself.
	void Update () {
		Distancetravelled = Vector3.Distance(Initialpos.transform.position,transform.position);
	}

	// The heading that Resetplayer turns the camera to: Forward 0, Right 90, Left -90.
	public void Checkturnrotation(){
		float y = 0;
		if(Direction == Carstate.Right){
			y = 90;
		}else if(Direction == Carstate.Left){
			y = -90;
		}
		transform.eulerAngles = new Vector3(transform.eulerAngles.x,y,transform.eulerAngles.z);
	}

	/// <summary>
	/// The turn buttons' handler. Inside a turn it does what Turnnow.Resetplayer undoes, then runs
	/// the turn's path.
	/// </summary>
	public void Startdrift(){
		if(_Collsionref.Turnobj){
			Isdrifting = true;
			Dustpartobj.SetActive(true);
			_AIcar.Isfollow = false;
			_Collsionref.Turnobj.GetComponent<Collider>().enabled = false;
			GetComponent<Rigidbody>().isKinematic = true;
			_Collsionref.Turnobj.GetComponent<Turnnow>().Getpath();
		}
	}
}
