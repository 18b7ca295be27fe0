/*
 * Tests that load the example's scenes and advance them with Engine.Run, checking positions,
 * colours, audio and flags after set spans of time. Load registers the scenes, wraps the chosen
 * scene's builder so a test can alter objects before the first frame, clears the sign-in flag and
 * runs 0.04 s of start-up. Tests then read statics such as Premenu.obj, Playercontrols.Mee and the
 * console output. The assembly attribute turns off parallel runs so tests do not share that state
 * at once. Enter builds on Load to put the car in a drift turn.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads one of the example's scenes, as the start does, and plays it frame by frame.
public class GameTests {

	static void Load(string scene, Action change = null){
		Program.Register();
		// The old builder is kept and replaced by one that runs it and then the change. The change
		// therefore sees the built objects before the start code runs.
		var build = Engine.Scenes[scene];
		Engine.Scenes[scene] = () => { build(); change?.Invoke(); };
		// Resets the flag so each test starts signed out, which the menu test reads as "Sign In".
		Prime31.PlayGameServices.signedIn = false;
		Application.LoadLevel(scene);
		Engine.Run(0.04f);
	}

	/// <summary>
	/// Passes when the straight-line distance is under within, 0.05 by default.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) => Assert.True(Vector3.Distance(expected, actual) < within);

	static GameObject Find(string name) => GameObject.Find(name);

	/// <summary>
	/// The hidden state is the page at x = -15 and the tint fully transparent and scaled to zero.
	/// </summary>
	static void Hidden(Premenu menu){
		Assert.Equal(-15, menu.SettingPage.transform.localPosition.x, 3);
		Assert.Equal(0, menu.Tint.GetComponent<Renderer>().material.color.a, 3);
		Near(Vector3.zero, menu.Tint.transform.localScale);
	}

	// Menu

	[Fact]
	public void Menu_starts_with_page_away_tint_hidden_title_blinking_play_nudged_and_music(){
		// The console is captured before Load so messages written during start-up are caught.
		var log = new StringWriter();
		Console.SetOut(log);
		Load("Menu");
		var menu = Premenu.obj;
		Assert.Contains("runActions(MENU_page, 1, 0)", log.ToString());
		Assert.Equal("Sign In", menu.SignInText.text);
		Hidden(menu);
		Engine.Run(0.3f);
		// An alpha between 0.1 and 0.9 after 0.3 s shows the title mid-blink.
		Assert.InRange(menu.GetComponent<Renderer>().material.color.a, 0.1f, 0.9f);
		Assert.Equal(0.06f, menu.PlayBtn.transform.localPosition.x, 3);
		// After 1.4 s in all, the play button has stopped, and 0.5 s later it has not moved.
		Engine.Run(1.1f);
		float rest = menu.PlayBtn.transform.localPosition.x;
		Engine.Run(0.5f);
		Assert.Equal(rest, menu.PlayBtn.transform.localPosition.x);
		var audio = menu.GetComponent<AudioSource>();
		Assert.True(audio.isPlaying && audio.clip == menu.Clip1 && !audio.loop);
		// At about 14.1 s the first clip has ended and the second one plays on loop.
		Engine.Run(12.2f);
		Assert.True(audio.isPlaying && audio.clip == menu.Clip2 && audio.loop);
	}

	[Fact]
	public void Settings_page_slides_in_with_the_tint_and_back_out(){
		Load("Menu");
		var menu = Premenu.obj;
		menu.ShowSettingPage();
		// After 1.4 s the page is in place and the tint is at scale (20, 12, 1) with alpha 0.6.
		Engine.Run(1.4f);
		Assert.Equal(0, menu.SettingPage.transform.localPosition.x, 3);
		Near(new Vector3(20, 12, 1), menu.Tint.transform.localScale);
		Assert.Equal(0.6f, menu.Tint.GetComponent<Renderer>().material.color.a, 3);
		menu.HideSettingPage();
		Engine.Run(0.8f);
		Hidden(menu);
	}

	[Fact]
	public void Sign_in_label_follows_the_service_and_opens_the_pages_that_the_settings_ask_for(){
		Load("Menu");
		var menu = Premenu.obj;
		// Captured after Load, so only output from the sign-in events is checked.
		var log = new StringWriter();
		Console.SetOut(log);
		// A chained assignment sets both the service flag and the setting to true.
		Prime31.PlayGameServices.signedIn = GameConfigs2015.ShowAchievementsOnSignIn = true;
		Prime31.GPGManager.authenticationSucceededEvent("id");
		Assert.Equal("Sign Out", menu.SignInText.text);
		Assert.Contains("achievements", log.ToString());
		Assert.DoesNotContain("leaderboards", log.ToString());
		// Once the flag drops, the sign-out check switches the label to "Sign In" within 0.5 s.
		// Setting the flag again for 0.4 s does not switch it back.
		menu.CheckGoogleSignOut();
		Engine.Run(0.3f);
		Prime31.PlayGameServices.signedIn = false;
		Engine.Run(0.2f);
		Assert.Equal("Sign In", menu.SignInText.text);
		Prime31.PlayGameServices.signedIn = true;
		Engine.Run(0.4f);
		Assert.Equal("Sign In", menu.SignInText.text);
		// The flag is still true, so even the failure event yields "Sign Out". The label follows
		// the flag and not the kind of event.
		Prime31.GPGManager.authenticationFailedEvent("no");
		Assert.Equal("Sign Out", menu.SignInText.text);
		// A disabled menu ignores the sign-out event. The ?. skips the call when nothing is
		// subscribed.
		menu.enabled = false;
		Prime31.PlayGameServices.signedIn = false;
		Prime31.GPGManager.userSignedOutEvent?.Invoke();
		Assert.Equal("Sign Out", menu.SignInText.text);
	}

	[Fact]
	public void Play_fades_the_music_and_shows_help_first_then_the_upgrades(){
		// Clearing the prefs makes this the first play, so the help scene comes after Loading.
		PlayerPrefs.DeleteAll();
		Load("Menu");
		Premenu.obj.GotoLevel();
		Engine.Run(0.02f);
		// A volume just under 1 after 0.02 s shows the music has begun to fade.
		Assert.InRange(Premenu.obj.GetComponent<AudioSource>().volume, 0.9f, 0.99f);
		Assert.Equal("Loading", Application.loadedLevelName);
		Engine.Run(0.04f);
		Assert.Equal("Helpscene", Application.loadedLevelName);
		// The prefs now record the first play, so a second play goes to the upgrade scene.
		Load("Menu");
		Premenu.obj.GotoLevel();
		Engine.Run(0.06f);
		Assert.Equal("Upgradecar", Application.loadedLevelName);
	}

	// Race

	[Fact]
	public void Spawn_puts_the_car_at_the_markers_pose_under_its_parent(){
		// The marker is moved under a new "Road" parent and posed before the car spawns. The car
		// must copy that parent, position and angle.
		Load("Race", () => {
			var marker = Find("Playerspawn").transform;
			marker.parent = new GameObject("Road").transform;
			marker.position = new Vector3(5, 1, 20);
			marker.eulerAngles = new Vector3(0, 30, 0);
		});
		var car = Playercontrols.Mee;
		Assert.Equal("Road", car.transform.parent.name);
		Near(new Vector3(5, 1, 20), car.transform.position);
		Near(new Vector3(0, 30, 0), car.transform.eulerAngles);
		Assert.Same(car.transform, car._Collsionref.transform.parent);
	}

	[Fact]
	public void Coins_count_one_or_two_fly_to_the_car_and_show_an_effect(){
		Load("Race");
		var pool = Poolmanager.Mee;
		var car = Playercontrols.Mee;
		// With a target of 3, one plain coin and one doubled coin (1 + 2) reach it exactly.
		Missiondata.Obj.Coinstarget = 3;
		Assert.True(pool.Effectset.All(e => !e.activeSelf) && pool.Coinsset.Length == 20 && pool.Coinsset.All(c => !c.activeSelf));
		pool.Checkcoins(new Vector3(0, 0, 5), Vector3.zero);
		Assert.True(UIcontrol.Mee.Coins.text == "1" && Missiondata.Obj.Totalcoins == 1 && !Missiondata.Obj.Coinmissiondone);
		Assert.True(car.Coinsoundobj.GetComponent<AudioSource>().isPlaying);
		// The effect at index 1 appears only between 0.06 and 0.08 s, after the coin has flown to
		// the car's collider.
		Engine.Run(0.06f);
		Assert.False(pool.Effectset[1].activeSelf);
		Engine.Run(0.02f);
		Assert.True(pool.Effectset[1].activeSelf);
		Near(car._Collsionref.transform.position, pool.Coinsset[1].transform.position);
		car.Isdouble = true;
		pool.Checkcoins(new Vector3(0, 0, 5), Vector3.zero);
		Assert.True(UIcontrol.Mee.Coins.text == "3" && Missiondata.Obj.Totalcoins == 3 && Missiondata.Obj.Coinmissiondone);
	}

	[Theory]
	[InlineData(Powerupinstance.Powername.None)]
	[InlineData(Powerupinstance.Powername.Shield)]
	public void Power_up_shows_one_random_power_or_the_named_one(Powerupinstance.Powername power){
		// The change sets the power before the spot's start code runs. None stands for a random
		// choice.
		Load("Race", () => Find("Powerspot").GetComponent<Powerupinstance>().power = power);
		var marker = Find("Powerspot");
		var copy = Find("Powerup").transform;
		Assert.False(marker.GetComponent<Renderer>().enabled);
		Assert.Same(marker.transform.parent, copy.parent);
		Near(marker.transform.position, copy.position);
		// Single fails unless exactly one child of the copy is active.
		var shown = copy.Cast<Transform>().Single(t => t.gameObject.activeSelf);
		if(power != Powerupinstance.Powername.None) Assert.Equal("Shield", shown.name);
	}

	[Fact]
	public void Wheels_turn_ten_times_in_three_seconds_after_a_delay_until_stopped(){
		Load("Race");
		var wheel = Playercontrols.Mee.transform.FindChild("Wheel");
		wheel.GetComponent<RotateTyre>().MoveWheels();
		// For the first 0.38 s the wheel stays still. Ten turns in 3 s is 1200°/s, and the
		// 1770–1830 range at 1.9 s allows for about 1.5 s of turning, or 1800°.
		Engine.Run(0.38f);
		Assert.Equal(0, wheel.eulerAngles.x);
		Engine.Run(1.52f);
		Assert.InRange(wheel.eulerAngles.x, 1770, 1830);
		// After StopWheels the angle stays the same for the next 0.5 s.
		wheel.GetComponent<RotateTyre>().StopWheels();
		float x = wheel.eulerAngles.x;
		Engine.Run(0.5f);
		Assert.Equal(x, wheel.eulerAngles.x);
	}

	[Theory]
	[InlineData("car", true)]
	[InlineData("child collider", true)]
	[InlineData("layer 1 between", true)]
	[InlineData("other tag", false)]
	public void Gun_takes_out_the_AI_car_ahead(string setup, bool explodes){
		Load("Race", () => {
			var ai = Find("AIcar");
			// The hit must also count through an "AI"-tagged child collider when the car's own
			// collider is off.
			if(setup == "child collider"){
				ai.GetComponent<Collider>().enabled = false;
				var door = new GameObject("Door") { tag = "AI" };
				door.transform.parent = ai.transform;
				door.transform.localPosition = Vector3.zero;
				door.AddComponent<Collider>();
			}
			// A collider on layer 1 between the car and the target does not block the shot.
			if(setup == "layer 1 between") new GameObject("Ghost") { layer = 1, transform = { position = new Vector3(0, 0.5f, 5) } }.AddComponent<Collider>();
			// With a different tag the AI car must stay active.
			if(setup == "other tag") ai.tag = "Cop";
		});
		var gun = Playercontrols.Mee.transform.FindChild("Gun").GetComponent<Shootnow>();
		gun.enabled = true;
		Engine.Run(0.02f);
		Assert.Equal(explodes, !Playercontrols.Mee._AIcar.gameObject.activeSelf);
		if(setup != "car") return;
		// The bullet sprite changes among all the sprites, and nothing happens once disabled.
		Assert.Equal(2, Enumerable.Range(0, 40).Select(i => { Engine.Run(0.06f); return gun.Bulletobj.sprite; }).Distinct().Count());
		// Once disabled, the gun neither sets a sprite nor hides the reactivated car during the
		// next second.
		gun.enabled = false;
		gun.Bulletobj.sprite = null;
		Playercontrols.Mee._AIcar.gameObject.SetActive(true);
		Engine.Run(1);
		Assert.True(gun.Bulletobj.sprite == null && Playercontrols.Mee._AIcar.gameObject.activeSelf);
	}

	// Drift turn and cop

	// The car drives into the turn and its button is tapped.
	static Turnnow Enter(Action change = null){
		// At z = 38 the car overlaps the turn. One 0.02 s frame lets the overlap register before
		// Drift taps the button, and the test later reads 38 as the distance covered.
		Load("Race", change);
		var car = Playercontrols.Mee;
		var turn = Find("Turn");
		car.transform.position = new Vector3(0, 0, 38);
		Engine.Run(0.02f);
		Program.Drift(car, turn);
		Assert.Same(car.gameObject, turn.GetComponent<Turnnow>().Playerobj);
		return turn.GetComponent<Turnnow>();
	}

	[Fact]
	public void Drift_runs_the_turn_swings_the_camera_and_hands_control_back(){
		var turn = Enter();
		var car = Playercontrols.Mee;
		var body = car.GetComponent<Rigidbody>();
		var cam = Playercam.Mee.transform;
		// While drifting, the car is kinematic and collisions between layers 1 and 9 are ignored.
		Assert.True(car.Isdrifting && car.Dustpartobj.activeSelf && !car._AIcar.Isfollow && body.isKinematic && Physics.GetIgnoreLayerCollision(1, 9));
		Assert.False(turn.GetComponent<Collider>().enabled || UIcontrol.Mee.Leftside.activeSelf || UIcontrol.Mee.Rightside.activeSelf);
		Assert.Same(turn.gameObject, AIcopcontrol.Mee.Targetobject);
		Assert.Equal(38, car.Totaldistance, 3);
		Near(turn.transform.position, car.Initialpos.transform.position);
		// By 1.9 s the camera is near the turn's camera spot and facing the car.
		Engine.Run(1.9f);
		Assert.True(Vector3.Distance(cam.position, turn.Campos) < 8 && car.Vehicle.carParticles.shiftParticle1.emissionRate < 0.1f);
		Vector3 look = car.Vehicle.transform.position - cam.position;
		Near(look/look.magnitude, cam.forward);
		// By 2.8 s the camera is moving toward an offset of (-13, +3, +10) from the car's
		// collider.
		Engine.Run(0.9f);
		Vector3 pos = car._Collsionref.transform.position;
		Assert.True(Vector3.Distance(cam.position, new Vector3(pos.x - 13, pos.y + 3, pos.z + 10)) < Vector3.Distance(cam.position, turn.Campos));
		// At 3.1 s the car ends at the fourth point, facing +x. It has its state back and moves at
		// 20 along x.
		Engine.Run(0.3f);
		Near(turn.Points[3].position, car.transform.position);
		Assert.Equal(Playercontrols.Carstate.Right, car.Direction);
		Assert.Equal(90, car.transform.eulerAngles.y, 3);
		Assert.True(car._AIcar.Isfollow && !car.Isdrifting && !car.Dustpartobj.activeSelf && !body.isKinematic && car.GetComponent<AudioSource>().isPlaying);
		Assert.True(car._Collsionref.Turnobj == null && turn.GetComponent<Collider>().enabled && !Physics.GetIgnoreLayerCollision(1, 9));
		Assert.Same(turn.gameObject, AIcopcontrol.Mee.Secondarytarget);
		Near(new Vector3(20, 0, 0), body.velocity);
		Engine.Run(0.5f);
		Assert.Equal(90, cam.eulerAngles.y, 3);
	}

	[Fact]
	public void Drift_branches_no_turn_near_cop_left_turn_and_top_speed(){
		Load("Race");
		// Without a turn, starting a drift does nothing.
		Playercontrols.Mee.Startdrift();
		Assert.False(Playercontrols.Mee.Isdrifting);
		Enter(() => {
			// With the cop at the origin, entering the turn leaves the cop with no target.
			Find("Cop").transform.position = new Vector3(0, 0, 0);
			var turn = Find("Turn").GetComponent<Turnnow>();
			turn.IsDirection = Turnnow.Directionvalue.Left;
			turn.Rotationvalue = -90;
		});
		var car = Playercontrols.Mee;
		Assert.Null(AIcopcontrol.Mee.Targetobject);
		// Set to 60 along z, the velocity is still the same after the left turn.
		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 60);
		Engine.Run(3.6f);
		Assert.Equal(Playercontrols.Carstate.Left, car.Direction);
		Assert.Equal(-90, car.transform.eulerAngles.y, 3);
		Assert.Equal(-90, Playercam.Mee.transform.eulerAngles.y, 3);
		Near(new Vector3(0, 0, 60), car.GetComponent<Rigidbody>().velocity);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Cop_runs_the_AI_path_then_chases_with_drag_for_two_seconds(bool iscop){
		var turn = Enter(() => Find("Cop").GetComponent<AIcopcontrol>().Iscop = iscop);
		var cop = AIcopcontrol.Mee;
		var body = cop.GetComponent<Rigidbody>();
		// After 4.02 s the cop has reached point A2. Only a cop moves on from there with drag 10.
		turn.GetpathAI();
		Engine.Run(4.02f);
		Near(turn.AIpathpoints.transform.FindChild("A2").position, cop.transform.position);
		Assert.True(cop.Ismoving == iscop && cop.Isdragdelay == iscop && body.drag == (iscop ? 10 : 0));
		if(!iscop) return;
		Assert.Same(Playercontrols.Mee.gameObject, cop.Targetobject);
		Assert.Equal(AIcopcontrol.Copstate.Right, cop.Copdirection);
		// Two seconds later the drag delay has ended and the drag is back to 0.
		Engine.Run(2);
		Assert.True(!cop.Isdragdelay && body.drag == 0);
	}

	[Fact]
	public void Turn_messages_aim_the_cop_run_the_path_again_and_end_the_drift(){
		var turn = Enter().gameObject;
		var car = Playercontrols.Mee;
		// Facing forward, the cop aims at the car. Facing left, it aims at the turn.
		AIcopcontrol.Mee.Copdirection = AIcopcontrol.Copstate.Forward;
		turn.SendMessage("CheckAItarget");
		Assert.Same(car.gameObject, AIcopcontrol.Mee.Targetobject);
		AIcopcontrol.Mee.Copdirection = AIcopcontrol.Copstate.Left;
		turn.SendMessage("CheckAItarget");
		Assert.Same(turn, AIcopcontrol.Mee.Targetobject);
		// After 3.1 s the drift is over, the same span as in the drift test.
		Engine.Run(3.1f);
		// Changepoint hides the left button on its first three calls but not on the fourth.
		for(int i = 0; i < 4; i++){
			UIcontrol.Mee.Leftside.SetActive(true);
			turn.SendMessage("Changepoint");
			Assert.Equal(i < 3, !UIcontrol.Mee.Leftside.activeSelf);
		}
		car.Isdrifting = true;
		turn.SendMessage("Makefalse");
		Assert.False(car.Isdrifting);
		// The gizmo method is run directly, with no check on its result.
		turn.SendMessage("OnDrawGizmosSelected");
	}
}
