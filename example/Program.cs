// The start: plays the engine's part, builds the game's scenes in code and plays one user's session.
using System;
using System.Linq;
using UnityEngine;

public static class Program {

	/// <summary>
	/// The parent is set before the local position, so x, y and z are offsets from it: (0, 0, 4)
	/// under the turn at (0, 0, 40) lands at world (0, 0, 44).
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0){
		var g = new GameObject(name);
		if(parent) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// Markers carry a Renderer, which the scripts hide.
	static GameObject Marker(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) => Make(name, parent, x, y, z).AddComponent<Renderer>().gameObject;

	/// <summary>
	/// Must run before the first LoadLevel, because the host calls the builder stored under a
	/// scene's name when it loads that scene.
	/// </summary>
	public static void Register(){
		Engine.Scenes["Menu"] = Menu;
		Engine.Scenes["Loading"] = Loading;
		Engine.Scenes["Race"] = Race;
	}

	/// <summary>
	/// Fields are wired right after AddComponent. This works because the host wakes behaviours only
	/// at the next frame, so Awake and Start already see these values.
	/// </summary>
	public static void Menu(){
		var menu = Marker("Title");
		menu.AddComponent<TextMesh>();
		menu.AddComponent<AudioSource>();
		var premenu = menu.AddComponent<Premenu>();
		premenu.Clip1 = new AudioClip { name = "Clip1" };
		premenu.Clip2 = new AudioClip { name = "Clip2" };
		premenu.SettingPage = Make("SettingPage", null, 0, 0, -1);
		premenu.Tint = Marker("Tint");
		premenu.Tint.transform.localScale = new Vector3(20, 12, 1);
		premenu.PlayBtn = Make("PlayBtn");
		premenu.SignInText = Make("SignInText").AddComponent<TextMesh>();
		Make("Configs").AddComponent<gameConfigs>();
	}

	public static void Loading() => Make("Loading").AddComponent<Loading>();

	public static void Race(){
		var prefabs = Make("Prefabs");
		// The inactive holder keeps the templates out of every frame and out of GameObject.Find.
		// The children keep their own active flag, so copies made from them come out active.
		prefabs.SetActive(false);
		var car = Make("Car", prefabs);
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		var player = car.AddComponent<Playercontrols>();
		var body = Make("Body", car);
		player.Vehicle = body.AddComponent<Carcontrol>();
		player.Vehicle.Maxspeed = 60;
		var particles = player.Vehicle.carParticles = body.AddComponent<CarParticles>();
		particles.shiftParticle1 = Make("Shift1", body).AddComponent<ParticleSystem>();
		particles.shiftParticle2 = Make("Shift2", body).AddComponent<ParticleSystem>();
		var hitbox = Make("Hitbox", car, 0, 0.5f, 0);
		hitbox.tag = "Player";
		hitbox.layer = 1;
		hitbox.AddComponent<Collider>();
		player._Collsionref = hitbox.AddComponent<Playercollision>();
		player.Coinsoundobj = Make("Coinsound", car);
		player.Coinsoundobj.AddComponent<AudioSource>();
		player.Dustpartobj = Make("Dust", car);
		// In a copy made by Instantiate, references to the car's own children, such as these
		// effects, point at that copy's children. Initialpos and _AIcar, set below outside the
		// template, stay shared.
		player.EffectNew = Enumerable.Range(0, 6).Select(i => Make("Effect" + i, car)).ToArray();
		Make("Wheel", car, 0, 0, 1).AddComponent<RotateTyre>();
		var gun = Make("Gun", car, 0, 0.5f, 1.5f).AddComponent<Shootnow>();
		// Disabled before any wake, so a copy gets Awake but no OnEnable, Start or Update until
		// Main enables it.
		gun.enabled = false;
		gun.Bulletobj = Make("Bullet", gun.gameObject).AddComponent<SpriteRenderer>();
		gun.Bulletsprites = new[] { new Sprite { name = "Bullet1" }, new Sprite { name = "Bullet2" } };
		var coin = Marker("Coin", prefabs);
		var power = Make("Powerup", prefabs);
		foreach(var name in Enum.GetNames(typeof(Powerupinstance.Powername)).Skip(1)) Marker(name, power);

		var track = Make("Track");
		player.Initialpos = Make("Startpos");
		Make("Playerspawn").AddComponent<Playerinstantiatin>().Playertoinstantiate = car;
		Marker("Powerspot", track, 2, 0, 20).AddComponent<Powerupinstance>().Powerprefab = power;
		var pool = Make("Pool").AddComponent<Poolmanager>();
		pool.Coinsprefab = coin;
		pool.Effectset = new GameObject[6];
		var ui = Make("HUD").AddComponent<UIcontrol>();
		ui.Coins = Make("Coins", ui.gameObject).AddComponent<TextMesh>();
		ui.Leftside = Make("Leftside", ui.gameObject);
		ui.Rightside = Make("Rightside", ui.gameObject);
		Make("Mission").AddComponent<Missiondata>();
		Make("Camera", null, 0, 5, -10).AddComponent<Playercam>();
		var ai = Make("AIcar", null, 0, 0.5f, 11.5f);
		ai.tag = "AI";
		ai.AddComponent<Collider>();
		player._AIcar = ai.AddComponent<EnemyCar>();
		var cop = Make("Cop", null, 0, 0, -60);
		cop.layer = 9;
		cop.AddComponent<Rigidbody>();
		cop.AddComponent<AIcopcontrol>().Iscop = true;

		// At z 40 with radius 3, the turn's trigger covers the car that Main places at z 38. The
		// host has no physics, so Drift reports the entry by hand.
		var turn = Marker("Turn", null, 0, 0, 40);
		turn.AddComponent<Collider>().radius = 3;
		var turnnow = turn.AddComponent<Turnnow>();
		turnnow.IsDirection = Turnnow.Directionvalue.Right;
		turnnow.Rotationvalue = 90;
		// In world space these points run (0, 0, 44), (3, 0, 48), (8, 0, 50), (14, 0, 50).
		turnnow.Points = new[] { Marker("P0", turn, 0, 0, 4), Marker("P1", turn, 3, 0, 8), Marker("P2", turn, 8, 0, 10), Marker("P3", turn, 14, 0, 10) }.Select(g => g.transform).ToArray();
		turnnow.Cameraobj = Marker("Turncam", turn);
		turnnow.Campointcontainer = Make("Campoints", turn);
		Marker("Campoint1", turnnow.Campointcontainer, -10, 6, 0);
		Marker("Campoint2", turnnow.Campointcontainer, 10, 6, 14);
		turnnow.AIcopobj = cop;
		turnnow.AIpathpoints = Make("AIpath", turn);
		Marker("A0", turnnow.AIpathpoints, 0, 0, 4);
		Marker("A1", turnnow.AIpathpoints, 6, 0, 9);
		Marker("A2", turnnow.AIpathpoints, 14, 0, 9);
	}

	// The car enters the turn's trigger, as the engine would report it, and the turn button is tapped.
	public static void Drift(Playercontrols car, GameObject turn){
		// The hitbox's message must come before Startdrift, which does nothing while
		// Playercollision's Turnobj is unset.
		turn.SendMessage("OnTriggerEnter", car._Collsionref.GetComponent<Collider>());
		car._Collsionref.gameObject.SendMessage("OnTriggerEnter", turn.GetComponent<Collider>());
		car.Startdrift();
	}

	static void Show(params object[] parts) => Console.WriteLine(string.Join(" ", parts));

	public static void Main(){
		Register();
		// LoadLevel only marks the scene. It is built at the end of the first of Run's 25 frames
		// of 0.02, which leaves 24 frames with the menu live.
		Application.LoadLevel("Menu");
		Engine.Run(0.5f);
		var menu = Premenu.obj;
		var page = menu.SettingPage.transform;
		Show("Scene", Application.loadedLevelName, "- settings page x", page.localPosition.x, "- label", menu.SignInText.text);
		menu.ShowSettingPage();
		Engine.Run(1.5f);
		Show("Settings shown: page x", page.localPosition.x);
		menu.HideSettingPage();
		Engine.Run(1);
		Show("Settings hidden: page x", page.localPosition.x);
		// The flag goes first because isSignedIn reads it. The event is invoked directly, so a
		// handler must be subscribed by now or the call throws.
		Prime31.PlayGameServices.signedIn = true;
		Prime31.GPGManager.authenticationSucceededEvent("player");
		Show("Signed in: label", menu.SignInText.text);
		menu.GotoLevel();
		Engine.Run(0.1f);
		Show("Play: scene", Application.loadedLevelName);

		Application.LoadLevel("Race");
		Engine.Run(0.1f);
		// The template car is never woken, since it is inactive in the hierarchy, so Mee can only
		// hold an active copy.
		var car = Playercontrols.Mee;
		// Find skips the template under Prefabs, so this is an active Powerup elsewhere, and only
		// its active children are listed.
		var power = GameObject.Find("Powerup").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
		Show("Race: car at", car.transform.position, "- power-up", string.Join(",", power.Select(t => t.name)));
		Poolmanager.Mee.Checkcoins(new Vector3(0, 0, 5), Vector3.zero);
		Engine.Run(0.1f);
		car.Isdouble = true;
		Poolmanager.Mee.Checkcoins(new Vector3(0, 0, 8), Vector3.zero);
		Engine.Run(0.1f);
		Show("Coins:", UIcontrol.Mee.Coins.text);
		// A live gun is woken even while disabled. Enabling it therefore calls OnEnable at once
		// and gives Start and Update from the next frame.
		var gun = car.transform.FindChild("Gun").GetComponent<Shootnow>();
		gun.enabled = true;
		Engine.Run(0.1f);
		gun.enabled = false;
		Show("Gun: AI car active", car._AIcar.gameObject.activeSelf);

		var turn = GameObject.Find("Turn");
		car.transform.position = new Vector3(0, 0, 38);
		Engine.Run(0.1f);
		Drift(car, turn);
		// 3.6 seconds is 180 frames. Run rounds seconds over the step, so the 4.1 below gives 205
		// frames even if the division falls just short.
		Engine.Run(3.6f);
		Show("Turn: Direction", car.Direction, "- heading", car.transform.eulerAngles.y, "- car at", car.transform.position, "- Totaldistance", car.Totaldistance, "- Distancetravelled", car.Distancetravelled, "- camera y", Playercam.Mee.transform.eulerAngles.y);
		var cop = AIcopcontrol.Mee;
		turn.GetComponent<Turnnow>().GetpathAI();
		Engine.Run(4.1f);
		Show("Cop: at", cop.transform.position, "- moving", cop.Ismoving, "- target", cop.Targetobject.name, "- distance", cop.Distanceofplayer);
	}
}
