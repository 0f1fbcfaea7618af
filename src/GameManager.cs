/*
 * Scene-wide game controller reached through the static Instance that Awake sets, so Player,
 * Spawner and Level rely on Awake having run first. Awake picks the effect quality, builds a pool
 * of inactive zombies, restores unlocked levels from PlayerPrefs and can load an interstitial ad.
 * LoadLevel, received as a message, swaps the level map for the gameplay UI and sets either a kill
 * goal or a survival timer. The setters of Player_health, Ammo, Score and Kills refresh the UI and
 * trigger outcomes: a reload, a damage flash, game over or a win. A round ends by reloading the
 * scene, not by resetting fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using GoogleMobileAds.Api;

/// <summary>
/// The Notifications getter fetches this required component lazily from instance.
/// </summary>
[RequireComponent (typeof (NotificationsManager))]
public class GameManager : MonoBehaviour {

	//_______________________________________AD________________________________________________
	
	[Header("                       AD")]
	public bool AD;
	public string publisherid_Android;
	public string publisherid_IOS;
	/// <summary>
	/// Awake fills this from publisherid_Android, and it becomes the ad unit id given to
	/// InterstitialAd.
	/// </summary>
	private string publisherid = string.Empty;
	
	InterstitialAd interstitial;
	
	//_______________________________________GAME and LEVELS________________________________________________

	[Header("                       Game & Levels")]
	public Transform[] Levels;

	/// <summary>
	/// Levelnames, Levelissurvival, Levelgoal, Levelaccess and LevelBrief are parallel to Levels
	/// and indexed by the same zero-based level index.
	/// </summary>
	public string[] Levelnames;
	public bool[] Levelissurvival;
	/// <summary>
	/// For a kill level this is the kill target; for a survival level it is minutes, so a value of
	/// 2 runs the timer for 120 seconds.
	/// </summary>
	public int[] Levelgoal;
	public bool[] Levelaccess;

	public string[] LevelBrief;
	
	/// <summary>
	/// Shots per minute: Player waits 60/Rate seconds between shots, so 300 gives 0.2 s.
	/// </summary>
	public int Rate = 300;
	/// <summary>
	/// One-based: LoadLevel stores lv + 1. Player subtracts 1 to find its start point, and now()
	/// saves "Level"+Level, which is the key Awake reads for the next level's zero-based index
	/// (finishing index 0 saves "Level1" and unlocks index 1).
	/// </summary>
	public int Level;

	//_______________________________________SCORE________________________________________________

	[Header("                       Score")]
	public Text ScoreText;
	public Text KillsText;
	

	//_______________________________________PLAYER________________________________________________

	[Header("                       Player")]
	public Slider AmmoSlider;
	public Text AmmoText;	
	public Slider HealthBar;
	public Text HealthText;
	public Camera Playercam;

	public int player_health;
	public int MaxAmmo;
	private int ammo;

	public int Damage_standart;
	public int Damage_Headshot;
	
	public GameObject damage;

	//_______________________________________ZOMBIES________________________________________________

	[Header("                       Zombies")]
	public GameObject[] Zombies;
	
	public GameObject[] Detailed_Zombies;
	
	/// <summary>
	/// Share of the pool built from Detailed_Zombies; the rest comes from Zombies.
	/// </summary>
	[Range(0,1)]
	public float Detailed_Percentage;
	
	public int Zombie_health;
	
	public int Zombie_damage_min;
	public int Zombie_damage_max;
	
	//_______________________________________EFFECTS________________________________________________
	
	[Header("                       Effects")]
	public GameObject Blood_High;
	public GameObject Blood_Low;
	public GameObject Chunks_High;
	public GameObject Chunks_Low;
	
	/// <summary>
	/// Awake points Blood and Chunks at the High or Low prefab, and Player.Hit_Effect instantiates
	/// whichever is set.
	/// </summary>
	public GameObject Blood;
	public GameObject Chunks;
	
	//_______________________________________POPULATION________________________________________________
	[Header("                       Population")]
	public int Zombies_count;
	public int Zombie_count_max;

	public GameObject Spawners;
	
	//_______________________________________BARRICADE________________________________________________

	[Header("                       Bariicades")]
	public int Barricade_health;
	public GameObject Barricades;
	
	//_______________________________________GUI________________________________________________
	[Header("                       GUI")]
	public GameObject Goal_Panel;
	public GameObject Die_Panel;

	//_______________________________________WINSCREEN________________________________________________
	[Header("                       WINPanel")]
	public GameObject Win_Panel;
	public Text Statistics;

	public GameObject Level_Select_UI;
	public GameObject Stripes_Overlay;
	public GameObject OnGame_UI;
	public GameObject Joystick;
	public GameObject Joystick_Overlay;
	
	//_______________________________________POOL________________________________________________

	[Header("                       Pool")]
	public GameObject Pool_parent;
	public List <GameObject> Pool;
	
	private int score;
	private int kills;


	public bool survival;
	public bool low_hardware;

	/// <summary>
	/// Set while the Damage coroutine runs, so hits inside its 0.3 s window do not start another
	/// flash.
	/// </summary>
	private bool damaging;
	
	//_______________________________________DEBUG________________________________________________

	[Header("                       Debug")]
	public int kills_goal = 999;
	public int survival_time = 999;
	
	public GameObject Effects;
	public GameObject Snow;


	/// <summary>
	/// These counters are floats, so the ratios in Win use floating-point division before the cast
	/// to int.
	/// </summary>
	public float shots;
	public float hits;
	public float headshots;
	public float legshots;
	public float armshots;
	
	private bool bInputAllowed = true;

	
	static GameManager instance = null;
	public static GameManager Instance
	{
		get { return instance; }
	}
	
	
	/// <summary>
	/// Cached on first access; reading Notifications before Awake sets instance would dereference
	/// null.
	/// </summary>
	static NotificationsManager notifications;
	public static NotificationsManager Notifications
	{
		get
		{
			if (notifications == null)
			{
				notifications = instance.GetComponent<NotificationsManager>();
			}
			return notifications;
		}
	}
	
	
	public bool InputAllowed
	{
		get { return bInputAllowed; }
		// Posts "InputChanged" on every assignment, even when the value is unchanged.
		set
		{
			bInputAllowed = value;
			Notifications.PostNotification(this, "InputChanged");
		}
	}
	
	
	public int Player_health
	{
		get { return player_health; }
		set 
		{
			player_health = value;
			// The bands use strict >, so 76 reads normal, 60 reads average and exactly 25 reads
			// critical.
			if (player_health > 75)
			{
				HealthText.text = "health: normal";
			}
			else if (player_health > 50)
			{
				HealthText.text = "health: average";
			}
			else if (player_health > 25)
			{
				HealthText.text = "health: low";
			}
			else
			{
				HealthText.text = "health: critical";
			}
			HealthBar.value = player_health;
			// Health at or below 0 ends the game; above it the damage flash plays, and only if
			// none is already running.
			if (player_health <= 0)
			{
				StartCoroutine(GameOver());
			} else if (!damaging)
			{
				StartCoroutine(Damage());
			}
		}
	}
	
	public int Ammo
	{
		get { return ammo; }
		set
		{ 
			ammo = value; 
			AmmoSlider.value = ammo;
			AmmoText.text = "ammo " + ammo.ToString() + "/" + MaxAmmo.ToString();
			// At zero or below, the setter sends Reload to the player camera's object, and the
			// Player there refills Ammo after its reload delay.
			if (ammo <= 0)
			{
				Playercam.gameObject.SendMessage("Reload");
			}
		}
	}

	public int Score
	{
		get {return score;}
		set
		{
			score = value;
			ScoreText.text = "score:" + score.ToString();
		}
	}

	public int Kills
	{
		get {return kills;}
		set
		{
			kills = value;
			// In survival mode KillsText shows the countdown, so kill counts are not written over
			// it and no kill goal applies.
			if (!survival)
			{
				KillsText.text = "kills:" + kills.ToString();
			}
			
			if (!survival && kills >= kills_goal)
			{
				StartCoroutine(Win());
			}
		}
	}
	
	
	void Awake()
	{
		
		instance = this;
		Blood = Blood_High;
		Chunks = Chunks_High;
		
		// A fill rate or memory size of 0 is treated as unknown and never marks the device as
		// weak. Weak devices get half as many zombies, each with twice the health, for example 40
		// and 100 become 20 and 200.
		if (low_hardware ||  0 < SystemInfo.graphicsPixelFillrate && SystemInfo.graphicsPixelFillrate < 150 || 0 < SystemInfo.systemMemorySize && SystemInfo.systemMemorySize < 512 ) 
		{
			Zombie_count_max = Zombie_count_max/2;
			Zombie_health = Zombie_health*2;

			Blood = Blood_Low;
			Chunks = Chunks_Low;
		}
	
	
		// Win and GameOver leave timeScale at 0.2, and timeScale carries over when the scene
		// reloads, so it is reset here.
		Time.timeScale = 1;

		Pool = new List<GameObject>();
		
		int curr = 0;
		int prev = 0;
		
		// The float bound splits the pool: with Zombie_count_max 20 and Detailed_Percentage 0.25
		// this loop stops at 15 regular zombies, and the next loop adds 5 detailed ones.
		while (Pool.Count < Zombie_count_max * (1 - Detailed_Percentage))
		{
			
			// Consecutive picks differ whenever there is more than one prefab.
			while (prev == curr && Zombies.Length > 1)
			{
				// The float range truncated to int gives 0 to Length-1; with a single prefab this
				// loop is skipped and index 0 is used every time.
				curr = (int)Random.Range(0.0f , Zombies.Length - 0.01f);
			}
			prev = curr;
			
			GameObject zombie = Instantiate (Zombies[curr] ) as GameObject;
			zombie.SetActive(false);
			
			Pool.Add(zombie);
		}
		
		// Resets the pick tracking so the detailed prefabs get their own alternation.
		curr = 0;
		prev = 0;
		
		while (Pool.Count < Zombie_count_max)
		{
			while (prev == curr && Detailed_Zombies.Length > 1)
			{
				curr = (int)Random.Range(0.0f , Detailed_Zombies.Length - 0.01f);
			}
			prev = curr;
			
			
			GameObject zombie = Instantiate (Detailed_Zombies[curr] ) as GameObject;
			zombie.SetActive(false);
			
			Pool.Add(zombie);
		}

		AmmoSlider.maxValue = MaxAmmo;
		Ammo = MaxAmmo;
		ScoreText.text = "score:"  + score.ToString();

		KillsText.text = survival ? "remain: " +  (survival_time *60) + " seconds" : "kills:" + kills.ToString();
		
		// Load achievemets

		for (int i = 0; i < Levelaccess.Length; i++)
		{
			// A level is unlocked if its saved flag is 1 or it was already enabled in the
			// inspector, so saved data can only add access.
			Levelaccess[i] = PlayerPrefs.GetInt("Level" + i.ToString())  == 1  || Levelaccess[i];
		}

		publisherid = publisherid_Android;

		if (AD)
		{
		// Create an interstitial.
		
		interstitial = new InterstitialAd(publisherid);
		
		AdRequest request = new AdRequest.Builder().Build();
		
		  interstitial.LoadAd(request);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{

			if(!Level_Select_UI.activeSelf)
			{
			// Escape restarts the scene during a round and quits from the level map, once per press.
			Application.LoadLevel(Application.loadedLevel);
			} else
			{

			// Quitting applies only while the level-select map is active.
			Application.Quit();
			}
		}

	}
	
	void Quit()
	{
		Debug.Log ("quit");
		Application.Quit();
	}
	
	/// <summary>
	/// lv is the zero-based index sent from Briefing.Play. Survival levels start the countdown
	/// here, while kill levels only set kills_goal.
	/// </summary>
	void LoadLevel (int lv)
	{

		Level = lv + 1 ;
		Barricades.SetActive(true);
		
		if (Levelissurvival[lv])
		{
			survival = true;
			survival_time = Levelgoal[lv];
			StartCoroutine(Survival_Timer());			
		}
		else
		{
			kills_goal = Levelgoal[lv];
		}
		
		Level_Select_UI.SetActive(false);
		OnGame_UI.SetActive(true);
		Joystick_Overlay.SetActive(true);
		Joystick.SetActive(true);
		Playercam.gameObject.transform.parent.gameObject.SetActive(true);
		Spawners.SetActive(true);
		Goal_Panel.SetActive (true);		
		
	}
	
	/// <summary>
	/// complete = true saves the unlock for the next level before the restart.
	/// </summary>
	void now(bool complete = false)
	{
		if (complete)
		{
			PlayerPrefs.SetInt("Level" + Level.ToString(), 1);			
		}
		StartCoroutine(RestartGame());
	}
	
	IEnumerator RestartGame()
	{
		// The ad is shown only if it finished loading; otherwise the restart goes ahead without
		// it.
		if(AD && interstitial.IsLoaded())
		{
		interstitial.Show();
		interstitial.Destroy();
		}
		// WaitForSeconds uses scaled time, so after Win or GameOver set timeScale to 0.2 this
		// second lasts about five real seconds.
		yield return new WaitForSeconds(1);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void ExitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Counts whole seconds in scaled time up to survival_time * 60 and updates the remaining
	/// display each tick. It wins only if the player is still alive when time runs out.
	/// </summary>
	IEnumerator Survival_Timer()
	{
		int current_time = 0;

		while (current_time < survival_time * 60)
		{
			yield return new WaitForSeconds(1);
			current_time ++;
			KillsText.text = "remain: " +  ((survival_time *60) - current_time) + " seconds";
		}
		if (player_health > 0)
		{
			StartCoroutine(Win());
		}
	}

	
	IEnumerator Damage()
	{
		// The flag is set before the first yield, so a second hit in the same frame sees it.
		damaging = true;
		yield return null;
		damage.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		damage.SetActive(false);
		damaging = false;
		
	}
	
	
	IEnumerator GameOver()
	{
		// Slow motion stands in for a pause, and the die panel takes over the UI.
		Time.timeScale = 0.2f;
		Joystick_Overlay.SetActive(false);
		OnGame_UI.SetActive(false);
		Playercam.gameObject.SendMessage("shot_stop");
		Die_Panel.SetActive(true);
		yield return null;
		
	}

	IEnumerator Win()
	{
		Joystick_Overlay.SetActive(false);
		OnGame_UI.SetActive(false);
		Playercam.gameObject.SendMessage("shot_stop");
		// Substring(8) drops the "health: " prefix to leave normal, average, low or critical. Each
		// percentage is relative to shots and truncated: 7 hits out of 10 shots shows 70%.
		Statistics.text = 
			Score.ToString()  + "\n\n" + 
				HealthText.text.Substring(8)  + "\n\n" +
				((int)(hits/shots * 100)).ToString() +  "%" + 		"\n" +
				((int)(headshots/shots * 100)).ToString() +  "%" +  "\n" +
				((int)(legshots/shots * 100)).ToString() +  "%" +  "\n" + 
				((int)(armshots/shots * 100)).ToString() +  "%"  + "\n\n" + Kills.ToString();
		Win_Panel.SetActive(true);	
		Time.timeScale = 0.2f;
		yield return null;
		
	}





}
