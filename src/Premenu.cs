/*
 * Drives the main menu. It fades and scales a tint while sliding a settings page in and out,
 * pulses the play button on a repeating timer, and plays an intro clip followed by a looping clip.
 * It also keeps the sign-in label in step with Google Play Games events. On play it loads the
 * Loading scene with the help scene or the upgrade scene set as its target. Awake parks the
 * settings page at x = -15 and the tint at zero scale, which are the states ShowSettingPage and
 * HideSettingPage tween between.
 */
using UnityEngine;

public class Premenu : MonoBehaviour {
	
	TextMesh Thistext;
	bool Isclicked;
	public AudioClip Clip1,Clip2;
	
	/// <summary>
	/// PlayerPrefs key whose presence records that the help scene has already been sent once.
	/// </summary>
	public static string Ishelpshown = "Ishelpshown";

	public GameObject Gsignin,Gsignout;
	
	public GameObject SettingPage,Tint;
	public GameObject PlayBtn;
	public static Premenu obj;
	Vector3 TintScaleVal;
	
	public TextMesh SignInText;
	/// <summary>
	/// Static, so it keeps its value across scene loads; Start sets it the first time it runs while
	/// signed out.
	/// </summary>
	static bool gsignin;


	
	void Awake(){
		
		obj = this;
		
		TintScaleVal = Tint.transform.localScale;
		if(GetComponent<TextMesh>()){
			Thistext = GetComponent<TextMesh>();
		}
		
		SettingPage.transform.localPosition = new Vector3(-15,SettingPage.transform.localPosition.y,SettingPage.transform.localPosition.z);
		
		iTween.FadeTo(Tint,iTween.Hash("alpha",0,"time",0.0f));
		iTween.ScaleTo(Tint,iTween.Hash("x",0,"y",0,"z",0,"time",0.0f));
		
		iTween.FadeFrom(gameObject,iTween.Hash("a",0,"time",0.5f,"easetype","Linear","Looptype",iTween.LoopType.pingPong));
		
		Invoke("StartPlayTween",0.2f);
			
	}
	
	
	
	/// <summary>
	/// StartPlayTween and StopPlayTween schedule each other: the button ping-pongs for 1 s, stops,
	/// then waits 2 s, so each cycle lasts 3 s after the first one starts at 0.2 s.
	/// </summary>
	void StartPlayTween(){
		
		PlayBtn.transform.localPosition = new Vector3(0,0,-0.06f);
		
		iTween.MoveFrom(PlayBtn,iTween.Hash("x",0.12f,"time",0.20f,"delay",0,"easetype",iTween.EaseType.linear,"looptype",iTween.LoopType.pingPong,"islocal",true));
		
		Invoke("StopPlayTween",1.0f);
		
	}
	
	void StopPlayTween(){
		
		iTween.Stop(PlayBtn);
		Invoke("StartPlayTween",2.0f);
		
	}
	
	// Use this for initialization
	void Start () {
		
		if(GetComponent<AudioSource>()){
			GetComponent<AudioSource>().clip = Clip1;
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().loop = false;
			// After 14 s, Postplayclip switches to Clip2 and sets it looping.
			Invoke("Postplayclip",14);
		}
		
		if(!Prime31.PlayGameServices.isSignedIn() && gsignin==false){
			gsignin = true;
		}
		CheckGoogleSignin();

		if(gameConfigs.mee){
			gameConfigs.mee.runActions(gameConfigs.MENU_page,1,0);
		}
		
		
	}
	
	/// <summary>
	/// Each subscription is removed in OnDisable, so a disabled menu stops getting sign-in
	/// callbacks.
	/// </summary>
	void OnEnable(){
		Prime31.GPGManager.authenticationSucceededEvent += HandleauthenticationSucceededEvent;
		Prime31.GPGManager.authenticationFailedEvent += HandleauthenticationFailedEvent;
		Prime31.GPGManager.userSignedOutEvent += CheckGoogleSignin;
	}
	
	void HandleauthenticationFailedEvent (string error)
	{
		Debug.Log("Authentication failed :: "+error);
		CheckGoogleSignin();
	}
	
	void OnDisable(){
		Prime31.GPGManager.authenticationSucceededEvent -= HandleauthenticationSucceededEvent;
		Prime31.GPGManager.authenticationFailedEvent -= HandleauthenticationFailedEvent;
		Prime31.GPGManager.userSignedOutEvent -= CheckGoogleSignin;
	}
	
	void HandleauthenticationSucceededEvent (string obj)
	{
		CheckGoogleSignin();
		if(GameConfigs2015.ShowAchievementsOnSignIn)
			GSConfig.ShowAchievements();
		if(GameConfigs2015.ShowLeaderBoardsOnSignIn)
			GSConfig.ShowLeaderBoard();
	}
	
	public void ShowSettingPage(){
		
		SettingPage.SetActive(true);
		
		iTween.MoveTo(SettingPage,iTween.Hash("x",0,"time",1,"delay",0.4f));
		
		iTween.ScaleTo(Tint,iTween.Hash("x",TintScaleVal.x,"y",TintScaleVal.y,"z",TintScaleVal.z,"time",0.0f));
		iTween.FadeTo(Tint,iTween.Hash("alpha",0.6f,"time",0.5f,"delay",0.2f));
		
	}
	
	public void HideSettingPage(){
		
		iTween.MoveTo(SettingPage,iTween.Hash("x",-15,"time",0.5f));
		iTween.FadeTo(Tint,iTween.Hash("alpha",0,"time",0.5f,"delay",0.2f));
		iTween.ScaleTo(Tint,iTween.Hash("x",0,"y",0,"z",0,"time",0.0f,"delay",0.4f));
		
		
	}
	
	/// <summary>
	/// Once signed out, this cancels the 0.2 s polling that CheckGoogleSignOut starts, so the
	/// polling ends as soon as sign-out is seen.
	/// </summary>
	public void CheckGoogleSignin(){
		if(Prime31.PlayGameServices.isSignedIn()){
			SignInText.text = "Sign Out";
		}else{
			SignInText.text = "Sign In";
			CancelInvoke("CheckGoogleSignin");
		}
	}
	
	public void CheckGoogleSignOut(){
		InvokeRepeating("CheckGoogleSignin",0.0f,0.2f);
	}
	
	void Postplayclip(){
		if(GetComponent<AudioSource>()){
			GetComponent<AudioSource>().clip = Clip2;
			GetComponent<AudioSource>().Play();
			GetComponent<AudioSource>().loop = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void GotoLevel(){
		iTween.AudioTo(this.gameObject,iTween.Hash("volume",0,"time",0.8f,"easetype","Linear"));
		
		// Only the first play ever goes to Helpscene, because the key is written here and every
		// later play goes to Upgradecar.
		if(!PlayerPrefs.HasKey(Ishelpshown)){
			PlayerPrefs.SetString(Ishelpshown,"true");
			Loading.Levelname = "Helpscene";			
		}else{
			Loading.Levelname = "Upgradecar";
		}
		
		// Loading.Levelname must be set before this call, since it is static state handed to the
		// Loading scene.
		Application.LoadLevel("Loading");
		
	}
	
	
	
}
