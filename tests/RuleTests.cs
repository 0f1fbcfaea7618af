// The rules the jobs rest on: winning and losing, unlocking, the barricade, reloading and body-part hits.
using UnityEngine;
using Xunit;

public class RuleTests
{
	static GameManager Survival()
	{
		GameManager gm = Game.Map(unlocked: 2);
		// Goal value 1 at index 2 is set before Mall opens; the test below expects it to mean a
		// 60-second survival goal.
		gm.Levelgoal[2] = 1;
		Host.Tap("Mall");
		Host.Tap("Play");
		// Spawners are switched off so no zombie can hurt the player during the timed round.
		gm.Spawners.SetActive(false);
		return gm;
	}

	[Fact]
	public void SurvivalIsWonByTimeOutOnlyWithHealthAboveZero()
	{
		GameManager gm = Survival();
		Assert.Contains("Goal: survive 60 seconds", Host.Show());
		// 99 kills must not win a survival round before time runs out.
		gm.Kills = 99;
		Host.Wait(59);
		Assert.False(gm.Win_Panel.activeSelf);
		Host.Wait(1.1f);
		Assert.True(gm.Win_Panel.activeSelf);

		gm = Survival();
		// Health of exactly 0 counts as dead, so the timeout brings the die panel and not the win
		// panel.
		gm.Player_health = 0;
		Host.Wait(61);
		Assert.False(gm.Win_Panel.activeSelf);
		Assert.True(gm.Die_Panel.activeSelf);
	}

	[Fact]
	public void RetryAfterDyingUnlocksNothing()
	{
		GameManager gm = Game.Play();
		gm.Player_health = -1;
		Host.Tap("Retry");
		Host.Wait(5.1f);
		Assert.Equal("Harbour is not interactable", Host.Tap("Harbour"));
	}

	[Fact]
	public void BarricadeGoesFromFullToHalfToZeroAndDropsItsCollider()
	{
		Game.Play();
		var barricade = Game.Find("Barricade1").GetComponent<barricade>();
		// 31 still shows full and 30 shows half, so the half state starts at 30.
		barricade.Health = 31;
		Assert.True(barricade.full.activeSelf && !barricade.half.activeSelf);
		barricade.Health = 30;
		Assert.True(barricade.half.activeSelf && !barricade.full.activeSelf);
		barricade.Health = 0;
		Assert.True(barricade.zero.activeSelf && !barricade.half.activeSelf);
		Assert.Equal(-100, barricade.GetComponent<BoxCollider>().center.y);
	}

	[Fact]
	public void EmptyingTheClipReloadsThenFiringResumes()
	{
		GameManager gm = Game.Play();
		gm.Ammo = 1;
		Host.Do("fire on");
		// After 3.4 s the single round is spent and the reload is still running; by 3.6 s firing
		// has resumed, and 29 is a fresh 30 minus that next shot.
		Host.Wait(3.4f);
		Assert.Equal(1, gm.shots);
		Assert.Equal(0, gm.Ammo);
		Host.Wait(.2f);
		Assert.Equal(2, gm.shots);
		Assert.Equal(29, gm.Ammo);
	}

	/// <summary>
	/// Aims by turning the gun to yaw and tilting the camera to pitch, fires once, then gives the
	/// hit 0.25 s to land.
	/// </summary>
	static void Shoot(float yaw, float pitch)
	{
		Scenes.Gun.transform.rotation = Quaternion.Euler(0, yaw, 0);
		Game.Find("MainCamera").transform.localRotation = Quaternion.Euler(pitch, 0, 0);
		Host.Do("fire on");
		Host.Do("fire off");
		Host.Wait(.25f);
	}

	[Fact]
	public void HitsActByBodyPart()
	{
		GameManager gm = Game.Play();
		gm.Spawners.SetActive(false);
		GameObject first = gm.Pool[0];
		// Placed at z 12 so it walks to the first barricade within the 3 s wait.
		first.transform.position = new Vector3(0, .8f, 12);
		first.SetActive(true);
		Zombie zombie = first.GetComponent<Zombie>();
		Host.Wait(3);
		Assert.Equal(Zombie.ZombieState.Barricade, zombie.ActiveState);

		Shoot(-3.3f, 3);
		Assert.False(zombie.leftarm.GetComponent<CapsuleCollider>().enabled);
		Assert.True(zombie.leftarm.transform.localScale.x < 0);
		Assert.Equal(Zombie.ZombieState.Damage, zombie.ActiveState);
		Assert.Equal(1, gm.armshots);

		Shoot(0, 5);
		Assert.Equal(2, gm.hits);
		// The second shot counts as a hit but adds to no arm, leg or head count.
		Assert.Equal(1, gm.armshots + gm.legshots + gm.headshots);
		Assert.Equal(Zombie.ZombieState.Damage, zombie.ActiveState);

		Shoot(-1, 10.6f);
		Assert.Equal(Zombie.ZombieState.Crawl, zombie.ActiveState);
		Assert.Equal(0, gm.Kills);

		// The second leg hit kills a crawling zombie, bringing legshots to 2 and Kills to 1.
		Shoot(1, 14.6f);
		Assert.Equal(2, gm.legshots);
		Assert.Equal(Zombie.ZombieState.Dead, zombie.ActiveState);
		Assert.Equal(1, gm.Kills);

		// Back from the pool away from any barricade, a hit sends it on to the player.
		Host.Wait(10);
		first.transform.position = new Vector3(0, .8f, 3);
		first.SetActive(true);
		first.SendMessage("Damage");
		Host.Wait(1.5f);
		Assert.Equal(Zombie.ZombieState.Run, zombie.ActiveState);
	}
}
