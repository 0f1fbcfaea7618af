// The host's part of Unity: the loading scene (0) and the game scene (1), built in code and wired as the
// inspector would wire them. Art is left out: a zombie's mesh is a blank placeholder, stars are Texts.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	// Set from the command line: GameManager's low_hardware field.
	public static bool LowHardware;
	/// <summary>
	/// The player camera object, set when the game scene is built; the host's fire command sends
	/// shot_start and shot_stop to it.
	/// </summary>
	public static GameObject Gun;
	/// <summary>
	/// The Fire button's object; its activeInHierarchy decides whether the host accepts a fire
	/// command.
	/// </summary>
	public static GameObject FireButton;

	public static void Register()
	{
		Engine.Scenes[0] = Loading;
		Engine.Scenes[1] = Game;
	}

	/// <summary>
	/// During a scene build the engine wakes nothing, so an object made with active false gets no
	/// Awake until it is activated.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	static GameObject At(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = Make(name, parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		var label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Slider Bar(string name, GameObject parent, float max)
	{
		var bar = Make(name, parent).AddComponent<Slider>();
		bar.maxValue = max;
		return bar;
	}

	// A button that sends method to target (itself when none) and its label.
	static Text Click(string name, GameObject parent, GameObject target, string method)
	{
		var button = Make(name, parent).AddComponent<Button>();
		button.onClick.AddPersistentListener(target ?? button.gameObject, method);
		return Label(name + "Label", button.gameObject, name);
	}

	static void Rest(string name, GameObject parent, GameObject manager, bool complete)
	{
		// The button calls now on its own object, where the rest component added next receives it.
		Text label = Click(name, parent, null, "now");
		var rest = label.transform.parent.gameObject.AddComponent<rest>();
		rest.label = label;
		rest.button = rest.GetComponent<Button>();
		rest.popcontol = manager;
		rest.complete = complete;
	}

	static GameObject Effect(string name, GameObject parent)
	{
		// Made inactive, so its destroyer gets no Awake or Start while the object stays inactive.
		GameObject effect = Make(name, parent, false);
		effect.AddComponent<destroyer>();
		return effect;
	}

	static GameObject Zombie(string name, GameObject parent, Transform player)
	{
		// The root starts inactive; the root and each body part are tagged Zombie, so every one of
		// their colliders carries the tag.
		GameObject root = Make(name, parent, false);
		root.tag = "Zombie";
		var zombie = root.AddComponent<Zombie>();
		root.AddComponent<NavMeshAgent>();
		root.AddComponent<Animator>();
		var body = root.AddComponent<CapsuleCollider>();
		// The body capsule is centred .45 up with height .7, so it spans y .1 to .8 in the root's
		// space.
		body.center = new Vector3(0, .45f, 0);
		body.radius = .22f;
		body.height = .7f;
		// Each part is a tagged capsule placed relative to the root: arms .32 to either side, legs
		// .1.
		GameObject Part(string part, float x, float y, float radius, float height)
		{
			GameObject go = At(part, root, x, y, 0);
			go.tag = "Zombie";
			var capsule = go.AddComponent<CapsuleCollider>();
			capsule.radius = radius;
			capsule.height = height;
			return go;
		}
		zombie.head = Part("Head", 0, .95f, .12f, .3f);
		zombie.leftarm = Part("LeftArm", -.32f, .65f, .08f, .3f);
		zombie.leftforearm = Part("LeftForeArm", -.32f, .35f, .08f, .3f);
		zombie.rightarm = Part("RightArm", .32f, .65f, .08f, .3f);
		zombie.rightforearm = Part("RightForeArm", .32f, .35f, .08f, .3f);
		zombie.leftupleg = Part("LeftUpLeg", -.1f, -.1f, .09f, .4f);
		zombie.leftleg = Part("LeftLeg", -.1f, -.5f, .09f, .4f);
		zombie.rightupleg = Part("RightUpLeg", .1f, -.1f, .09f, .4f);
		zombie.rightleg = Part("RightLeg", .1f, -.5f, .09f, .4f);
		zombie.Hull = Make("Hull", root);
		// A placeholder mesh of 200 vertices, all at the origin.
		zombie.Hull.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { vertices = new Vector3[200] };
		zombie.Player_Position = player;
		return root;
	}

	static void Loading()
	{
		var loader = Make("Loading").AddComponent<Text_Random>();
		// The tip label and the progress bar (max 100) are children of the loader object.
		loader.text = Label("Tip", loader.gameObject);
		loader.progressbar = Bar("Progress", loader.gameObject, 100);
		loader.phrases = new[] { "Aim for the head.", "Shoot the legs and they crawl.", "The barricade will not hold for long.", "Keep an eye on your ammo." };
	}

	static void Game()
	{
		GameObject manager = Make("GameManager");
		var gm = manager.AddComponent<GameManager>();
		var hide = Make("Hide").AddComponent<hide>();
		gm.AD = true;
		// One placeholder id for both platforms; the ads stub never reaches a network.
		gm.publisherid_Android = gm.publisherid_IOS = "interstitial-placeholder";
		GameObject levels = Make("Levels");
		// Three level points at y 1 and z 0, -4 and -8, named Level1 to Level3 under Levels.
		gm.Levels = new[] { 0, -4, -8 }.Select((z, i) => At("Level" + (i + 1), levels, 0, 1, z).transform).ToArray();
		// Entry i of this and the next four arrays belongs to Level i+1: the Mall, for one, is a
		// survival level with goal 2 and starts locked.
		gm.Levelnames = new[] { "Streets", "Harbour", "Mall" };
		gm.LevelBrief = new[] { "Hold the street until the last of them falls.", "They come off the ships. Stop ten of them.", "Survive in the mall until help arrives." };
		gm.Levelissurvival = new[] { false, false, true };
		gm.Levelgoal = new[] { 5, 10, 2 };
		gm.Levelaccess = new[] { true, false, false };
		gm.player_health = 100;
		gm.MaxAmmo = 30;
		gm.Damage_standart = 25;
		gm.Damage_Headshot = 100;
		gm.Zombie_health = 100;
		gm.Zombie_damage_min = 5;
		gm.Zombie_damage_max = 15;
		gm.Zombie_count_max = 10;
		gm.Detailed_Percentage = .3f;
		gm.Barricade_health = 60;
		gm.low_hardware = LowHardware;

		// The level map.
		var levelcamera = At("LevelCamera", null, 0, 40, -4).AddComponent<Camera>();
		levelcamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject map = gm.Level_Select_UI = Make("LevelSelect");
		GameObject top = Make("TopPanel", map);
		Label("Title", top, "Select a level");
		GameObject bottom = Make("BottomPanel", map);
		Click("Exit", bottom, manager, "ExitGame");
		var buttons = Make("Buttons", map).AddComponent<Level_Buttons>();
		// The level button template: inactive and unparented while its RectTransform replaces the
		// Transform, then put under Buttons.
		GameObject template = buttons.Button_prefab = Make("LevelButton", null, false);
		template.AddComponent<RectTransform>();
		template.transform.SetParent(buttons.transform);
		var level = template.AddComponent<Level>();
		level.levelbutton = template.AddComponent<Button>();
		// The button calls push on its own Level; when the template is cloned, levelbutton and
		// leveltext point inside it and are redirected to the copy, while levelcamera and
		// controlscript stay shared.
		level.levelbutton.onClick.AddPersistentListener(template, "push");
		level.leveltext = Label("LevelName", template);
		level.levelcamera = levelcamera;
		level.controlscript = buttons;

		// The briefing.
		var brief = Make("Briefing", map).AddComponent<Briefing>();
		// The briefing's objects lie outside the template, so every cloned Level keeps pointing at
		// the same briefing.
		level.Brief = brief.gameObject;
		level.Level_Name = Label("LevelTitle", brief.gameObject);
		level.Description = Label("Description", brief.gameObject);
		// Play and Close call the Briefing component on the same object.
		Click("Play", brief.gameObject, brief.gameObject, "Play");
		Click("Close", brief.gameObject, brief.gameObject, "Close");
		brief.Toppanel = top;
		brief.Bottompanel = bottom;
		brief.Buttons = buttons.gameObject;
		brief.levelcamera = levelcamera;
		brief.controlscript = buttons;
		brief.popcontol = manager;

		// The in-game UI and the joystick.
		GameObject ui = gm.OnGame_UI = Make("GameUI");
		gm.ScoreText = Label("Score", ui);
		gm.KillsText = Label("Kills", ui);
		gm.AmmoText = Label("Ammo", ui);
		// Max 30 to match MaxAmmo; the health bar below starts full at 100, matching
		// player_health.
		gm.AmmoSlider = Bar("AmmoBar", ui, 30);
		gm.HealthText = Label("Health", ui, "health: normal");
		gm.HealthBar = Bar("HealthBar", ui, 100);
		gm.HealthBar.value = 100;
		GameObject joystick = gm.Joystick = Make("Joystick");
		// A drag of 100 pixels from the press point gives 100 * .01 = 1.
		joystick.AddComponent<Joystick>().acceleration = .01f;
		gm.Joystick_Overlay = Make("JoystickOverlay");
		gm.Joystick_Overlay.AddComponent<Image>();

		// The player rig.
		GameObject rig = Make("PlayerRig");
		// The Playercam object carries the Camera, Player and AudioSource; zombies track its
		// transform and the fire command targets it.
		Gun = Make("Playercam", rig);
		gm.Playercam = Gun.AddComponent<Camera>();
		var player = Gun.AddComponent<Player>();
		Gun.AddComponent<AudioSource>();
		player.MainCamera = At("MainCamera", Gun, 0, .75f, 0);
		player.MainCamera.AddComponent<EnableCameraDepthInForward>();
		player.Aim = joystick.GetComponent<Joystick>();
		player.flash = Make("MuzzleFlash", player.MainCamera, false);
		player.weapon = Make("Weapon", player.MainCamera).AddComponent<Animator>();
		player.Sense = 30;
		player.damping = 5;
		// Tapping Fire also sends shot_start to Gun; FireButton holds the button object, the
		// label's parent.
		FireButton = Click("Fire", ui, Gun, "shot_start").transform.parent.gameObject;

		// Spawners, barricades, effects and zombies.
		GameObject spawners = gm.Spawners = Make("Spawners");
		spawners.AddComponent<Spawner>().Spawn_Points = new[] { At("SpawnA", spawners, 0, 0, 20).transform, At("SpawnB", spawners, 0, 0, 24).transform };
		GameObject barricades = gm.Barricades = Make("Barricades");
		for (int i = 0; i < 3; i++)
		{
			// Barricades at z 5, 1 and -3 (5 - 4i), numbered 1 to 3 and spaced 4 apart like the
			// levels.
			var barricade = At("Barricade" + (i + 1), barricades, 0, 0, 5 - 4 * i).AddComponent<barricade>();
			barricade.level = i + 1;
			var box = barricade.gameObject.AddComponent<BoxCollider>();
			// A trigger box 6 wide, 2 high and 1 deep, centred 1 up, so it covers y 0 to 2.
			box.isTrigger = true;
			box.center = new Vector3(0, 1, 0);
			box.size = new Vector3(6, 2, 1);
			// Only Full starts active; Half and Zero start hidden.
			barricade.full = Make("Full", barricade.gameObject);
			barricade.half = Make("Half", barricade.gameObject, false);
			barricade.zero = Make("Zero", barricade.gameObject, false);
			barricade.particles = Effect("Particles", barricade.gameObject);
		}
		gm.Blood_High = Effect("BloodHigh", null);
		gm.Blood_Low = Effect("BloodLow", null);
		gm.Chunks_High = Effect("ChunksHigh", null);
		gm.Chunks_Low = Effect("ChunksLow", null);
		GameObject templates = Make("Templates");
		// Two plain and two detailed zombie templates, all inactive under Templates.
		gm.Zombies = new[] { Zombie("ZombieA", templates, Gun.transform), Zombie("ZombieB", templates, Gun.transform) };
		gm.Detailed_Zombies = new[] { Zombie("DetailedA", templates, Gun.transform), Zombie("DetailedB", templates, Gun.transform) };

		// The goal, die and win panels and the damage flash.
		GameObject goal = gm.Goal_Panel = Make("GoalPanel");
		var fade = goal.AddComponent<destroyonclick>();
		fade.goalback = goal.AddComponent<Image>();
		fade.goal = Label("Goal", goal);
		GameObject die = gm.Die_Panel = Make("DiePanel");
		Label("DieTitle", die, "You are dead");
		Rest("Retry", die, manager, false);
		Click("Quit", die, manager, "Quit");
		GameObject win = gm.Win_Panel = Make("WinPanel");
		Label("WinTitle", win, "Level complete");
		// Blank lines leave gaps between groups; the Statistics text is handed this label as its
		// textsizematch parameters.
		Text labels = Label("StatisticsLabels", win, "score\n\nhealth\n\naccuracy\nheadshots\nlegshots\narmshots\n\nkills");
		labels.fontSize = 24;
		gm.Statistics = Label("Statistics", win);
		gm.Statistics.gameObject.AddComponent<textsizematch>().parameters = labels;
		// Star i+1 gets threshold 0, 50 or 80.
		int[] thresholds = { 0, 50, 80 };
		for (int i = 0; i < 3; i++)
			Label("Star" + (i + 1), win, "*").gameObject.AddComponent<stars>().treshold = thresholds[i];
		Rest("Next", win, manager, true);
		gm.damage = Make("DamageFlash");
		gm.damage.AddComponent<Image>();
		// LevelSelect and LevelCamera are not in this list.
		hide.List = new[] { brief.gameObject, ui, joystick, gm.Joystick_Overlay, goal, die, win, gm.damage, spawners, barricades, rig };
	}
}
