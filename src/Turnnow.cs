/*
 * Runs a scripted drift at a track corner. Start caches the point positions and references, and
 * hides the renderers of all marker objects. Getpath moves the player's root object along Points
 * over Timetoturn, turns on this corner's camera, hides the side UI, turns off collisions between
 * layers 1 and 9, and points the cop here. Resetplayer ends the turn after Timetoturn by restoring
 * physics, direction, camera yaw and collisions. While the drift lasts, FixedUpdate moves the
 * shared player camera toward a random camera point, then toward a follow offset. GetpathAI runs
 * the same kind of path for the cop, lasting one second longer.
 */
using UnityEngine;
using System.Collections;

public class Turnnow : MonoBehaviour {
	
	public Transform[] Points;
	public float Timetoturn = 3.0f;
	public float Splittime;
	private Vector3[] Movepos;
	/// <summary>
	/// Direction after the turn; it is matched to Playercontrols.Carstate and AIcopcontrol.Copstate
	/// value by value.
	/// </summary>
	public enum Directionvalue{Forward,Left,Right};
	public Directionvalue IsDirection;
	public float Rotationvalue;	
	private Playercontrols _Playerref;
	public GameObject Playerobj;
	public GameObject Carobj;
	public GameObject Cameraobj,Campointcontainer;
	public GameObject AIcopobj,AIpathpoints;
	private Vector3 Camrotation;
	private bool Isdriftstart;
	
	public Vector3 Maincamrotation = Vector3.zero;

	public Vector3 Campos;
	public Vector3 Camrot;

	private Playercam _playercam;
	
	private int Count,Camcount;
	private int Camrotationvalue;
	
	
	/// <summary>
	/// Set by Changenow 2 s after Cameffect, switching the drift camera from the chosen camera
	/// point to a follow offset.
	/// </summary>
	private bool Changeview;
	
	GameObject Camposnew;

	
	
	
	
	// Use this for initialization
	void Start () {
		
		// Forced to 3 s whatever the inspector holds, so Splittime is 3 / Points.Length, e.g. 1 s
		// for three points.
		Timetoturn = 3.0f;
		
		Splittime = Timetoturn/Points.Length;
		
		Movepos = new Vector3[Points.Length];
		for(int i=0;i<Points.Length;i++){
			Movepos[i] = Points[i].position;
		}
		
		if(Cameraobj){
			Cameraobj.GetComponent<Renderer>().enabled = false;
		}
		
		if(GetComponent<Renderer>()){
			GetComponent<Renderer>().enabled = false;
		}
		
		if(Campointcontainer){
			foreach(Transform child in Campointcontainer.transform){
				// Each camera point child must have a Renderer, or this line throws.
				child.GetComponent<Renderer>().enabled = false;
			}	
		}
		
		foreach(Transform child in Points){
			child.GetComponent<Renderer>().enabled = false;
		}
		// Playercontrols.Mee and Playercam.Mee should exist by the time Start runs, because
		// FixedUpdate and Cameffect use these cached references without null checks.
		if(Playercontrols.Mee){
			_Playerref = Playercontrols.Mee;
		}
		if(AIpathpoints){
			foreach(Transform child in AIpathpoints.transform){
				child.GetComponent<Renderer>().enabled = false;
			}
		}
		if(Playercam.Mee){
			_playercam = Playercam.Mee;		
		}
	}
	
	
	
	void FixedUpdate(){
		
		// Acts only while the player drifts and this corner's camera object is active, which is
		// between Getpath and Resetplayer.
		if(_Playerref.Isdrifting && Cameraobj && Cameraobj.activeSelf){
			if(!Changeview){
				// Each step moves the camera 1.25 × deltaTime of the remaining gap, e.g. 2.5 % per
				// step at 0.02 s.
				_playercam.transform.position = Vector3.Lerp(_playercam.transform.position,Camposnew.transform.position,1.25f * Time.deltaTime);			
			}else{
				// Follow offsets are 3 units above the car. Forward puts the camera at x-13, z-10,
				// Right at x-13, z+10, and Left at x+13, z+10.
				Vector3 pos = _Playerref._Collsionref.transform.position;
				if(IsDirection == Directionvalue.Forward){
					_playercam.transform.position = Vector3.Lerp(_playercam.transform.position,new Vector3(pos.x-13,pos.y+3,pos.z-10), 1.5f * Time.deltaTime);
				}else if(IsDirection == Directionvalue.Right){
					_playercam.transform.position = Vector3.Lerp(_playercam.transform.position,new Vector3(pos.x-13,pos.y+3,pos.z+10), 1.5f * Time.deltaTime);								
				}else{
					_playercam.transform.position = Vector3.Lerp(_playercam.transform.position,new Vector3(pos.x+13,pos.y+3,pos.z+10), 1.5f * Time.deltaTime);								
				}
			}			

			_playercam.transform.LookAt(_Playerref.Vehicle.transform);						
			// Eases shift-particle emission toward zero at a factor of 10 × deltaTime per step
			// while drifting.
			_Playerref.Vehicle.carParticles.shiftParticle1.emissionRate = Mathf.Lerp(_Playerref.Vehicle.carParticles.shiftParticle1.emissionRate,0 , Time.deltaTime*10);
			_Playerref.Vehicle.carParticles.shiftParticle2.emissionRate = Mathf.Lerp(_Playerref.Vehicle.carParticles.shiftParticle2.emissionRate,0 , Time.deltaTime*10);		 
		}
		
		
	}
	
	public void Getpath(){
		
		// Cameffect must run first, because it saves the camera rotation that Resetplayer restores
		// and starts the 2 s timer for the view change.
		Cameffect();
		for(int i=0;i<Points.Length;i++){
			Movepos[i] = Points[i].position;
		}
		
		if(Cameraobj){
			Cameraobj.SetActive(true);
		}
		
		if(Playerobj){
			iTween.MoveTo(Playerobj,iTween.Hash("path",Movepos,"time",Timetoturn,"easetype","Linear","islocal",true));
			
			// Levels the vehicle's pitch and roll within 0.15 s as the path starts.
			iTween.RotateTo(Playercontrols.Mee.Vehicle.gameObject,iTween.Hash("x",0,"z",0,"time",0.15f,"easetype","Linear"));
			iTween.RotateTo(Playerobj,iTween.Hash("y",Rotationvalue-25,"time",Timetoturn/1.05f,"easetype","Linear"));	
			iTween.RotateTo(Playerobj,iTween.Hash("y",Rotationvalue,"time",Timetoturn,"easetype","Linear"));	
			// Resetplayer fires when the path ends.
			Invoke("Resetplayer",Timetoturn);
		}
		
		// Layer 1–9 collisions stay off for the whole turn; Resetplayer turns them back on.
		Physics.IgnoreLayerCollision(1,9,true);
		UIcontrol.Mee.Leftside.SetActive(false);
		UIcontrol.Mee.Rightside.SetActive(false);
		
		// The cop is sent to this corner only when its Distanceofplayer is over 50.
		if(AIcopcontrol.Mee && AIcopcontrol.Mee.Distanceofplayer>50){
			AIcopcontrol.Mee.Targetobject = this.gameObject;
		}
		name = "Candriftobject";
		_Playerref.Totaldistance += _Playerref.Distancetravelled;
		_Playerref.Initialpos.transform.position = transform.position;
		
		
	}

	void Changenow(){
		Changeview = true;
	}
	
	void Cameffect(){
		Camrotation = _playercam.transform.eulerAngles;		
		// With integer bounds, Random.Range(1,3) gives 1 or 2, so only Campoint1 or Campoint2 is
		// picked; a missing child makes this line throw.
		Camposnew = Campointcontainer.transform.FindChild("Campoint"+Random.Range(1,3)).gameObject;
		Campos = Camposnew.transform.position;			
		Invoke("Changenow",2.0f);
	}
	
	/// <summary>
	/// Runs 1 s at normal speed, then 1 s at half speed, then restores normal speed. WaitForSeconds
	/// counts scaled time, so the half-speed second lasts 2 s of real time.
	/// </summary>
	IEnumerator  Maketime(){
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(1);
		Time.timeScale = 0.5f;
		yield return new WaitForSeconds(1);
		Time.timeScale = 1.0f;		
	}
	
	/// <summary>
	/// Ends the turn. It turns camera yaw to -90, 90 or 0 for Left, Right or Forward, keeping the
	/// pitch and roll saved before the turn, and sets the player's direction to match.
	/// </summary>
	void Resetplayer(){
		
		iTween.RotateTo(Playerobj,iTween.Hash("y",Rotationvalue,"time",1,"easetype","Linear"));
		Playerobj.GetComponent<Rigidbody>().isKinematic = false;
		if(IsDirection == Directionvalue.Left)	{
			Playercontrols.Mee.Direction = Playercontrols.Carstate.Left;
			iTween.RotateTo(_playercam.gameObject,iTween.Hash("x",Camrotation.x,"y",-90,"z",Camrotation.z,"time",0.5f,"easetype","Linear"));
		}
		if(IsDirection == Directionvalue.Right)	{
			Playercontrols.Mee.Direction = Playercontrols.Carstate.Right;
			iTween.RotateTo(_playercam.gameObject,iTween.Hash("x",Camrotation.x,"y",90,"z",Camrotation.z,"time",0.5f,"easetype","Linear"));
		}
		
		if(IsDirection == Directionvalue.Forward){
			Playercontrols.Mee.Direction = Playercontrols.Carstate.Forward;
			iTween.RotateTo(_playercam.gameObject,iTween.Hash("x",Camrotation.x,"y",0,"z",Camrotation.z,"time",0.5f,"easetype","Linear"));			
		}
		
		_Playerref._AIcar.Isfollow = true;
		_Playerref.Checkturnrotation();
		_Playerref.Isdrifting = false;
		_Playerref._Collsionref.Turnobj = null;
		_Playerref.Dustpartobj.SetActive(false);
		
		if(Cameraobj){
			Cameraobj.SetActive(false);
		}
		GetComponent<Collider>().enabled = true;
		Physics.IgnoreLayerCollision(1,9,false);		
		if(AIcopcontrol.Mee){
			AIcopcontrol.Mee.Secondarytarget = this.gameObject;			
		}
		
		Isdriftstart = false;
		
		// Boost of mass × forward × 1000, applied only while the car is below the vehicle's
		// Maxspeed.
		if(_Playerref.GetComponent<Rigidbody>().velocity.magnitude < _Playerref.Vehicle.Maxspeed){
			_Playerref.GetComponent<Rigidbody>().AddForce(_Playerref.GetComponent<Rigidbody>().mass * _Playerref.transform.forward * 1000);
		}
		if(_Playerref.GetComponent<AudioSource>()){
			// Stopping before playing restarts the player's audio clip from the beginning.
			_Playerref.GetComponent<AudioSource>().Stop();
			_Playerref.GetComponent<AudioSource>().Play();
		}
		
	}
	
	/// <summary>
	/// Advances only while Count &lt; Points.Length-1; with 4 points it re-runs Getpath at most 3
	/// times.
	/// </summary>
	void Changepoint(){
		if(Count<Points.Length-1){
			Count++;
			Getpath();
		}
	}
	
	void Makefalse(){
		_Playerref.Isdrifting = false;		
	}
	
	
	void OnDrawGizmosSelected(){
		if(Points.Length > 0){
			iTween.DrawPath(Points,Color.red);
		}
		
	}
	
	
	
	void OnTriggerEnter(Collider col){
		if(col.transform.tag=="Player"){
			// The root object is what the path moves, so Playerobj must be set here before Getpath
			// can move the player.
			Playerobj = col.transform.root.gameObject;
		}
	}
	
	void OnTriggerExit(Collider col){
		
		if(col.transform.tag=="Player"){
			Carobj = null;
		}
		
	}
	
	//=============================================================================
	//.....................................Path for the AI cop
	
	public void GetpathAI(){
		
		// Replaces Movepos with the cop's path point positions, in child order.
		int i=0;
		Movepos = new Vector3[AIpathpoints.transform.childCount];
		foreach(Transform child in AIpathpoints.transform){
			Movepos[i] = child.position;
			i++;
		}
		
		iTween.RotateTo(AIcopobj,iTween.Hash("x",0,"z",0,"time",1,"easetype","Linear","islocal",true));
		// The cop's path takes Timetoturn + 1 s, and ResetAIplayer waits that same time.
		iTween.MoveTo(AIcopobj,iTween.Hash("path",Movepos,"time",Timetoturn+1.0f,"easetype","Linear","islocal",true));
		iTween.RotateTo(AIcopobj,iTween.Hash("y",Rotationvalue-25,"time",Timetoturn/1.05f,"easetype","Linear"));	
		iTween.RotateTo(AIcopobj,iTween.Hash("y",Rotationvalue,"time",Timetoturn,"easetype","Linear"));	
		Invoke("ResetAIplayer",Timetoturn+1.0f);
		
	}		
	
	void ResetAIplayer(){
		// Only a cop gets its movement, target and direction reset here.
		if(AIcopobj.GetComponent<AIcopcontrol>() && AIcopobj.GetComponent<AIcopcontrol>().Iscop){
			AIcopobj.GetComponent<AIcopcontrol>().Ismoving = true;
			AIcopobj.GetComponent<AIcopcontrol>().Targetobject = _Playerref.gameObject;
			if(IsDirection == Directionvalue.Forward){
				AIcopobj.GetComponent<AIcopcontrol>().Copdirection = AIcopcontrol.Copstate.Forward;
			}
			
			if(IsDirection == Directionvalue.Left){
				AIcopobj.GetComponent<AIcopcontrol>().Copdirection = AIcopcontrol.Copstate.Left;
			}
			
			if(IsDirection == Directionvalue.Right){
				AIcopobj.GetComponent<AIcopcontrol>().Copdirection = AIcopcontrol.Copstate.Right;
			}
			
			// Drag 10 slows the cop for 2 s after the turn; Makedragzero then sets it back to 0.
			AIcopobj.GetComponent<Rigidbody>().drag = 10;
			AIcopobj.GetComponent<AIcopcontrol>().Isdragdelay = true;
			Invoke("Makedragzero",2.0f);
		}			
	}
	
	void Makedragzero(){
		AIcopobj.GetComponent<AIcopcontrol>().Isdragdelay = false;
		AIcopobj.GetComponent<Rigidbody>().drag = 0;
		
	}
	
	void CheckAItarget(){
		
		// The two different enums are compared by name, so Left matches Left: when both share a
		// direction the cop chases the player, otherwise it heads for this corner.
		if(AIcopcontrol.Mee.Copdirection.ToString() == _Playerref.Direction.ToString()){
			
			AIcopcontrol.Mee.Targetobject = _Playerref.gameObject;
		}else{
			AIcopcontrol.Mee.Targetobject = this.gameObject;
		}
		
	}
	
	
	
}
