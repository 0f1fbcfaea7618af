// One test a job, driven as the host drives the game: the example's scenes, typed commands, seeded Random.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Helpers that JobTests and RuleTests share to put the game into a known state before each test.
/// </summary>
public static class Game
{
	public static GameManager Map(bool low = false, int unlocked = 0, Action<GameManager> edit = null)
	{
		Scenes.Register();
		// build is read before the slot is replaced, so the wrapper calls the earlier builder
		// instead of calling itself; edit then runs on the first GameManager found after the scene
		// is built.
		Action build = Engine.Scenes[1];
		if (edit != null) Engine.Scenes[1] = () => { build(); edit(Engine.Objects.Select(o => o.GetComponent<GameManager>()).First(m => m != null)); };
		Scenes.LowHardware = low;
		Engine.Quit = false;
		Input.Pointer = false;
		PlayerPrefs.DeleteAll();
		// Unlocks levels by key, so unlocked: 2 sets Level1 and Level2 to 1 and leaves the later
		// ones locked.
		for (int i = 1; i <= unlocked; i++) PlayerPrefs.SetInt("Level" + i, 1);
		// A fixed seed makes spawn choices repeat from run to run, which the exact zombie counts
		// in the tests rely on.
		Random.seed = 7;
		Engine.Load(1);
		Host.Wait(.1f);
		return GameManager.Instance;
	}

	public static GameManager Play(string level = "Streets", int unlocked = 0)
	{
		GameManager gm = Map(false, unlocked);
		Host.Tap(level);
		Host.Tap("Play");
		return gm;
	}

	public static GameObject Find(string name)
	{
		return Engine.Objects.First(o => o.name == name);
	}

	public static Zombie[] Zombies()
	{
		// Only active objects count, so zombies resting inactive in the pool are left out.
		return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Zombie>()).Where(z => z != null).ToArray();
	}

	// What Debug.Log prints while the action runs.
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		// finally puts the console back even when the action throws, so a failed tap cannot leave
		// later output captured.
		try { action(); } finally { Console.SetOut(console); }
		return log.ToString();
	}
}

public class JobTests
{
	[Fact]
	public void LoadingShowsATipAndProgressThenTheMap()
	{
		Scenes.Register();
		Engine.Load(0);
		Host.Wait(.2f);
		// Two digits from 10 to 99 are required, so after 0.2 s loading must have started but not
		// finished.
		Assert.Matches(@"Tip: \w+.*\nProgress: [1-9]\d/100", Host.Show());
		Host.Wait(1);
		Assert.Contains("LevelName: Streets\nLevelName: Harbour\nLevelName: Mall", Host.Show());
	}

	[Fact]
	public void MapPlacesOneButtonPerLevelAndOpensOnlyWonLevels()
	{
		Game.Map();
		RectTransform[] buttons = Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Level>() != null)
			.Select(o => o.GetComponent<RectTransform>()).ToArray();
		Assert.Equal(3, buttons.Length);
		Assert.Equal(160, buttons[0].sizeDelta.x);
		// The first level's button sits higher than the second.
		Assert.True(buttons[0].anchoredPosition.y > buttons[1].anchoredPosition.y);
		// Tap answers with an empty string when the tap goes through and with a reason when it
		// does not; with no pref set, Harbour stays locked.
		Assert.Equal("Harbour is not interactable", Host.Tap("Harbour"));
		Game.Map(unlocked: 1);
		Assert.Equal("", Host.Tap("Harbour"));
		Assert.Contains("LevelTitle: Harbour", Host.Show());
	}

	[Fact]
	public void BriefingHidesTheMapUntilClosed()
	{
		Game.Map();
		Host.Tap("Streets");
		string show = Host.Show();
		Assert.Contains("LevelTitle: Streets\nDescription: Hold the street", show);
		Assert.DoesNotContain("Select a level", show);
		Host.Tap("Close");
		Assert.StartsWith("Title: Select a level", Host.Show());
	}

	[Fact]
	public void PlayStartsTheLevelWithItsGoal()
	{
		GameManager gm = Game.Play();
		string show = Host.Show();
		Assert.Contains("Kills: kills:0\nAmmo: ammo 30/30", show);
		Assert.Contains("Goal: kill 5 zombies", show);
		Assert.Equal(0, Scenes.Gun.transform.position.z);
		Assert.True(gm.Joystick.activeSelf && gm.Spawners.activeSelf && !gm.Level_Select_UI.activeSelf);
		Assert.True(Game.Find("Barricade1").activeSelf);
		Assert.False(Game.Find("Barricade2").activeSelf);
	}

	[Fact]
	public void AKeyFadesTheGoalPanel()
	{
		GameManager gm = Game.Play();
		Host.Do("key Space");
		Host.Wait(.5f);
		Assert.True(gm.Goal_Panel.activeSelf);
		Host.Wait(.6f);
		Assert.False(gm.Goal_Panel.activeSelf);
	}

	[Fact]
	public void SpawnersNeverExceedTheKillsStillNeeded()
	{
		GameManager gm = Game.Play();
		Host.Wait(15);
		// After 15 s the active zombies stop at five, the kill goal of Streets, and five more wait
		// in the pool.
		Assert.Equal(5, Game.Zombies().Length);
		Assert.Equal(5, gm.Zombies_count);
		Assert.Equal(5, gm.Pool.Count);

		// One prefab of each kind and one spawn point still fill the pool and keep spawning.
		Assert.True(Task.Run(() => gm = Game.Map(edit: m => { m.Zombies = new[] { m.Zombies[0] }; m.Detailed_Zombies = new[] { m.Detailed_Zombies[0] }; })).Wait(5000));
		Host.Tap("Streets");
		Host.Tap("Play");
		Spawner spawner = gm.Spawners.GetComponent<Spawner>();
		spawner.Spawn_Points = new[] { spawner.Spawn_Points[0] };
		Host.Wait(15);
		Assert.Equal(5, Game.Zombies().Length);
		// Ten zombies in all, split between pool and field, shows the one-prefab pool was still
		// filled.
		Assert.Equal(10, gm.Pool.Count + Game.Zombies().Length);
	}

	[Fact]
	public void ZombiesBeatDownTheBarricadeThenHurtThePlayer()
	{
		GameManager gm = Game.Play();
		// Polls every 0.2 s for up to 8 s until some zombie reaches the barricade.
		for (int i = 0; i < 40 && !Game.Zombies().Any(z => z.ActiveState == Zombie.ZombieState.Barricade); i++) Host.Wait(.2f);
		Assert.Contains(Game.Zombies(), z => z.ActiveState == Zombie.ZombieState.Barricade && Math.Abs(z.transform.position.z - 5.7f) < .2f);
		bool flashed = false;
		// Waits up to 20 s in half-second steps for the first loss of health.
		for (int i = 0; i < 40 && gm.Player_health == 100; i++)
		{
			Host.Wait(.5f);
		}
		// Ten samples 0.05 s apart catch the damage overlay even if it is shown only for part of
		// that half second.
		for (int i = 0; i < 10; i++, Host.Wait(.05f)) flashed |= gm.damage.activeSelf;
		Assert.True(Game.Find("Zero").activeInHierarchy);
		Assert.True(gm.Player_health < 100 && gm.HealthBar.value == gm.Player_health && flashed);
		Assert.Contains(Game.Zombies(), z => z.ActiveState == Zombie.ZombieState.Attack);
	}

	[Fact]
	public void DraggingTheJoystickTurnsThePlayerAndTiltsTheCamera()
	{
		Game.Play();
		Host.Do("touch 640 360");
		// The drag is 100 px right and 50 px up from the touch point; after 1.5 s the gun's yaw
		// should be 30° and the camera's pitch 15°, each checked to one decimal place.
		Host.Do("drag 740 310");
		Host.Wait(1.5f);
		Assert.Equal(30, Scenes.Gun.transform.rotation.eulerAngles.y, 1);
		Assert.Equal(15, Game.Find("MainCamera").transform.localRotation.eulerAngles.x, 1);
	}

	[Fact]
	public void FiringShootsAtTheRateAndScoresHeadshots()
	{
		GameManager gm = Game.Play();
		Host.Wait(6);
		Host.Do("fire on");
		Host.Wait(.99f);
		Host.Do("fire off");
		// Six shots in just under a second; 30 - 6 leaves the 24 rounds shown.
		Assert.Equal(6, gm.shots);
		Assert.Contains("Ammo: ammo 24/30\nAmmoBar: 24/30", Host.Show());
		Assert.True(gm.headshots >= 1 && gm.hits == gm.headshots && gm.Score > 0);

		// Letting go and pressing again within one shot interval keeps a single rate of fire.
		Host.Do("fire on");
		Host.Do("fire off");
		Host.Do("fire on");
		Host.Wait(.99f);
		Host.Do("fire off");
		// 13 is the 6 earlier shots plus 7 during this second hold.
		Assert.Equal(13, gm.shots);
	}

	[Fact]
	public void DeadZombiesCountSinkAndReturnToThePool()
	{
		GameManager gm = Game.Play();
		Host.Wait(6);
		Host.Do("fire on");
		Host.Do("fire off");
		// Single asserts that exactly one zombie died from the one press and release.
		Zombie dead = Game.Zombies().Single(z => z.ActiveState == Zombie.ZombieState.Dead);
		Assert.Equal(1, gm.Kills);
		Host.Wait(10);
		Assert.False(dead.gameObject.activeSelf);
		Assert.True(dead.transform.position.y <= -1);
		Assert.Contains(dead.gameObject, gm.Pool);
	}

	[Fact]
	public void ReachingTheKillGoalShowsStatisticsAndStars()
	{
		GameManager gm = Game.Play();
		gm.Player_health = 60;
		Host.Wait(6);
		Host.Do("fire on");
		Host.Wait(30);
		string show = Host.Show();
		// The pattern requires five kills and two stars shown for ending with 60 health; the test
		// starts firing after 6 s and never releases.
		Assert.Matches(@"Statistics: \d+ \| average \| \d+% \| \d+% \| 0% \| 0% \| 5\nStar1: \*\nStar2: \*\nNextLabel", show);
		Assert.Equal(.2f, Time.timeScale);
	}

	[Fact]
	public void HealthBelowZeroShowsTheDiePanel()
	{
		GameManager gm = Game.Play();
		// With no firing, 40 s of attacks are expected to take health below zero.
		Host.Wait(40);
		Assert.True(gm.Player_health < 0);
		Assert.Contains("DieTitle: You are dead\nRetryLabel: Retry\nQuitLabel: Quit", Host.Show());
		Assert.False(gm.OnGame_UI.activeSelf);
		Assert.Equal(.2f, Time.timeScale);
	}

	[Fact]
	public void NextUnlocksTheNextLevelShowsTheAdAndReloads()
	{
		GameManager gm = Game.Play();
		gm.Kills = 5;
		string log = Game.Log(() => Host.Tap("Next"));
		Assert.Contains("NextLabel: loading...", Host.Show());
		Assert.Contains("interstitial ad interstitial-placeholder shown", log);
		// 5.1 s covers the reload that follows Next; afterwards a new GameManager exists, time
		// runs at full speed and Harbour opens.
		Host.Wait(5.1f);
		Assert.NotSame(gm, GameManager.Instance);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("", Host.Tap("Harbour"));
	}

	[Fact]
	public void EscapeRestartsARoundAndQuitsFromTheMap()
	{
		GameManager gm = Game.Play();
		Host.Do("key Escape");
		// Escape during a round reloads at once, giving a new GameManager before any wait.
		Assert.NotSame(gm, GameManager.Instance);
		Host.Wait(.1f);
		Assert.True(GameManager.Instance.Level_Select_UI.activeSelf);
		Host.Do("key Escape");
		Assert.True(Engine.Quit);
		Game.Map();
		Host.Tap("Exit");
		Assert.True(Engine.Quit);
		gm = Game.Play();
		// Negative health brings up the die panel, whose Quit button is tapped next.
		gm.Player_health = -1;
		Assert.Contains("quit", Game.Log(() => Host.Tap("Quit")));
		Assert.True(Engine.Quit);
	}

	[Fact]
	public void WeakHardwareHalvesTheZombiesAndDoublesTheirHealth()
	{
		GameManager gm = Game.Map(low: true);
		Assert.Equal(5, gm.Pool.Count);
		Assert.Equal(200, gm.Zombie_health);
		Assert.Same(gm.Blood_Low, gm.Blood);
		Assert.Same(gm.Chunks_Low, gm.Chunks);
	}

	class Listener : MonoBehaviour
	{
		public Component sender;
		void InputChanged(Component from) { sender = from; }
	}

	[Fact]
	public void SettingInputAllowedNotifiesListeners()
	{
		GameManager gm = Game.Map();
		var listener = new GameObject("Listener").AddComponent<Listener>();
		// The listener is registered by method name; changing InputAllowed must pass the
		// GameManager as sender.
		GameManager.Notifications.AddListener(listener, "InputChanged");
		gm.InputAllowed = false;
		Assert.Same(gm, listener.sender);
	}

	[Fact]
	public void SmallScriptsHideDestroyMatchAndSetDepth()
	{
		GameManager gm = Game.Play();
		Assert.False(gm.Win_Panel.activeSelf);
		Assert.Equal(DepthTextureMode.Depth, Game.Find("MainCamera").GetComponent<Camera>().depthTextureMode);
		var blood = (GameObject)Object.Instantiate(gm.Blood);
		blood.SetActive(true);
		Host.Wait(.9f);
		Assert.True(blood != null);
		Host.Wait(.2f);
		// The copy is gone between 0.9 s and 1.1 s; == null holds for a destroyed Object.
		Assert.True(blood == null);
		gm.Kills = 5;
		Host.Wait(.1f);
		// Setting Kills to the goal is expected to show statistics at font size 24 within 0.1 s.
		Assert.Equal(24, gm.Statistics.fontSize);
	}
}
