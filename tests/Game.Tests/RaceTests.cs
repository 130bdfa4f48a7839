// Single-player race: the run, power-ups, the TV ad, pause, death tips, results and the next-play hub, and the rules under them.
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RaceTests
{
	static GameController GC => GameController.staticGC;

	/// <summary>The creeper's line moved onto the horse: its trigger catches it on the next step.</summary>
	static void Catch(Game g)
	{
		GC.finishLineCreeper.transform.position = GC.GetCurrentPlayer().transform.position;
		g.Run("wait 0.1");
	}

	// ---- J11 ----

	[Fact]
	public void SingleRunGrowsDistanceAndRecordsBestWhenCaught()
	{
		Game g = new Game();
		g.StartSingleRace();
		Assert.Contains("RaceHUD/distTextObj/textDist: 0", g.Screen());
		g.Gallop(2);
		float run = GC.raceRunDist;
		Assert.True(run > 5, "distance " + run);
		Assert.Contains("RaceHUD/distTextObj/textDist: " + (int)run, g.Screen());
		for (int i = 0; i < 40 && GC.RaceRunning(); i++) g.Run("wait 1"); // the horse stops: the creeper comes
		Assert.False(GC.RaceRunning());
		Assert.Contains("menu DeathTipsMenu", g.Screen());
		string[] save = File.ReadAllLines(g.SaveFile);
		Assert.Equal(GC.raceRunDist, float.Parse(save[5]), 3); // horse 0: best distance
		Assert.Equal("1", save[6]); // races run solo
		Assert.True(GC.raceRunDist >= run);
	}

	[Fact]
	public void CaughtHorseEndsTheRunOnlyOnce()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Gallop(1);
		Catch(g);
		Assert.False(GC.RaceRunning());
		Assert.Equal(1, GC.racesRunCountSolo);
		float total = SaveLoadObj.savedGame.gameData.distanceTotal;
		GC.PlayerTouchedFinishCreeper(GC.GetCurrentPlayer()); // a second touch
		g.Run("wait 0.1");
		Assert.Equal(1, GC.racesRunCountSolo);
		Assert.Equal(total, SaveLoadObj.savedGame.gameData.distanceTotal);
	}

	// On a phone the taps are touches: GameController hands each to what is under the finger, a button or a hoof pad.
	[Fact]
	public void OnIPhoneATouchPressesAButtonAndAHoofPad()
	{
		Game g = new Game(platform: RuntimePlatform.IPhonePlayer);
		g.StartSingleRace();
		Assert.True(GC.RaceRunning());
		for (int i = 0; i < 10; i++) g.Run("click hoofLeft 0.05", "wait 0.05", "click hoofRight 0.05", "wait 0.05");
		Assert.Equal(20, GC.touchAreas[0].TouchedCount());
		Assert.True(GC.raceRunDist > 3, "distance " + GC.raceRunDist);

		// a party race: player 3's pads, under the party pause menu, take player 3 to the line alone
		g = PartyTests.PartyRace(RuntimePlatform.IPhonePlayer);
		HorsePlayer three = GC.GetPlayers()[2];
		for (int i = 0; i < 150 && three.winPlace < 0; i++) g.Run("click hoofLeft#3 0.05", "click hoofRight#3 0.05");
		Assert.Equal(0, three.winPlace);
		g.Run("wait 2");
		Assert.Matches("WinnersMenu/textNameWinner: Player 3\n(.*\n)*text WinnersMenu/finishTimeCopy/textMinutes: 00", g.Screen());
	}

	// ---- J12 ----

	[Fact]
	public void PowerupSpendsRedRosesRaisesPriceAndCoolsDown()
	{
		Game g = new Game();
		g.StartSingleRace();
		GC.AddRedRoseCollect(40);
		g.Run("wait 0.1");
		g.Run("press POWERUP_FREEZE");
		Assert.Equal(26, GC.GetRedRoseCountTotal());
		Assert.True(GC.finishLineCreeper.IsFrozen());
		Assert.Contains("pbuttonArray2/costText: 25", g.Screen()); // 14 + 11
		g.Run("press POWERUP_FREEZE"); // cooling down
		Assert.Equal(26, GC.GetRedRoseCountTotal());
		g.Run("wait 6.5", "press POWERUP_FREEZE"); // cooled down: the next use costs the raised price
		Assert.Equal(1, GC.GetRedRoseCountTotal());
	}

	// A breed's special power (the donkey's UP) cools down in its own 6 seconds in the next race too, not in the multi slot's.
	[Fact]
	public void SpecialPowerKeepsItsCooldownInTheNextRace()
	{
		Game g = new Game();
		SaveLoadObj.savedGame.horses[0].breedType = 1;
		g.StartSingleRace();
		Catch(g);
		TipToHub(g);
		g.Run("press PLAY", "wait 0.5");
		Assert.True(GC.RaceRunning());
		GC.AddRedRoseCollect(60);
		g.Run("wait 0.1", "press POWERUP_UP");
		int red = GC.GetRedRoseCountTotal();
		g.Run("wait 6.5", "press POWERUP_UP");
		Assert.True(GC.GetRedRoseCountTotal() < red, "bank " + red + " -> " + GC.GetRedRoseCountTotal());
	}

	// The tiny horse's (breed 3) hoof taps turn it less only while the power lasts; then a tap turns it as before.
	[Fact]
	public void SteeringComesBackAfterTheTinyPower()
	{
		Game g = new Game();
		SaveLoadObj.savedGame.horses[0].breedType = 3;
		g.StartSingleRace();
		Rigidbody2D body = GC.GetCurrentPlayer().GetComponent<Rigidbody2D>();
		float Turn() { g.Run("wait 1"); float spin = body.angularVelocity; g.Run("key Z 0.02"); return body.angularVelocity - spin; }
		float before = Turn();
		GC.AddRedRoseCollect(60);
		g.Run("wait 0.1", "press POWERUP_TINY");
		g.Gallop(HorsePlayer.tinyPowerTime + 1);
		float after = Turn();
		Assert.True(System.Math.Abs(after) > System.Math.Abs(before) * 0.5f, "turn " + before + " -> " + after);
	}

	// ---- J12b ----

	[Fact]
	public void TVAdSmashedPausesRaceForAdThenResumes()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Gallop(1);
		HorsePlayer horse = GC.GetCurrentPlayer();
		GC.raceTrackSingle.TVAdSpawner.MakeObjWrapper(horse.transform.position + new Vector3(0f, 0.5f, 0f), 15f);
		g.Run("wait 0.1");
		Assert.True(GC.GamePaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Advertisement.isShowing);
		float y = horse.transform.position.y;
		g.Run("wait 1");
		Assert.Equal(y, horse.transform.position.y);
		g.Run("wait 2.5");
		Assert.False(Advertisement.isShowing);
		Assert.False(GC.GamePaused());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GC.RaceRunning());
		Assert.True(GC.finishLineCreeper.IsPunched());
		// a pause pressed under the ad outlasts the ad
		GC.raceTrackSingle.TVAdSpawner.MakeObjWrapper(horse.transform.position + new Vector3(0f, 0.5f, 0f), 15f);
		g.Run("wait 0.1", "press PAUSE", "wait 4");
		Assert.False(Advertisement.isShowing);
		Assert.True(GC.GamePaused());
		Assert.Contains("menu ResumeMenuAds", g.Screen());
	}

	// ---- J17 ----

	[Fact]
	public void PauseResumeRestartGiveUp()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Gallop(1);
		g.Run("press PAUSE");
		Assert.Contains("menu ResumeMenuAds", g.Screen());
		Assert.True(GC.GamePaused());
		Assert.Equal(0f, Time.timeScale);
		g.Run("press RESUME");
		Assert.DoesNotContain("menu ResumeMenuAds", g.Screen());
		Assert.False(GC.GamePaused());
		Assert.Equal(1f, Time.timeScale);
		g.Run("key Escape", "wait 0.1");
		Assert.True(GC.GamePaused());
		Assert.Contains("menu ResumeMenuAds", g.Screen());
		g.Run("key Escape", "wait 0.1");
		Assert.False(GC.GamePaused());
		HorsePlayer first = GC.GetCurrentPlayer();
		g.Run("press PAUSE", "press RESTART");
		Assert.True(GC.RaceRunning());
		Assert.False(GC.GamePaused());
		Assert.NotSame(first, GC.GetCurrentPlayer());
		Assert.True(GC.raceRunDist < 1f, "fresh run " + GC.raceRunDist);
		g.Run("press PAUSE", "press NEXT_MENU");
		Assert.False(GC.RaceRunning());
		Assert.False(GC.GamePaused());
		Assert.Contains("menu DeathTipsMenu", g.Screen());
	}

	// ---- J19 ----

	[Fact]
	public void DeathTipShownOnceThenResultsAndSaved()
	{
		Game g = new Game();
		g.StartSingleRace();
		Catch(g);
		Assert.Contains("DeathTipsMenu/pageNumText: 1 of 7", g.Screen());
		Assert.DoesNotContain("BACK_MENU", g.Screen()); // the back button comes after the slide
		g.Run("wait 1.1", "press BACK_MENU");
		Assert.Contains("menu SingleEndMenu", g.Screen());
		Assert.DoesNotContain("menu DeathTipsMenu", g.Screen());
		g.Run("quit");
		Game again = new Game(g.saveDir); // the next launch does not show the first tip again
		again.StartSingleRace();
		Catch(again);
		Assert.Contains("DeathTipsMenu/pageNumText: 2 of 7", again.Screen());
	}

	// ---- J20 ----

	[Fact]
	public void ResultsShowRunAndBestWithNewBestTag()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Gallop(1.5f);
		Catch(g);
		string run = "textDist: " + (int)GC.raceRunDist;
		g.Run("wait 1.1", "press BACK_MENU", "wait 0.5");
		Assert.Contains("SingleEndMenu/raceDistCopy/" + run, g.Screen());
		Assert.Contains("SingleEndMenu/raceDistBest/" + run, g.Screen());
		Assert.True(GC.singleEndMenu.newBestTextMesh.gameObject.activeInHierarchy);
		Assert.Contains("silk SingleEndMenu/silkFrontObjs", g.Screen()); // the runner's silk front beside its back
		Assert.DoesNotContain("NEXT[", g.Screen()); // the offers come first
		g.Run("wait 2.5", "press NEXT");
		Assert.Contains("menu SingleNextPlayMenu", g.Screen());
		Assert.DoesNotContain("menu SingleEndMenu", g.Screen());
	}

	/// <summary>From the death tip through the results to the next-play hub.</summary>
	static void TipToHub(Game g) { g.Run("wait 1.1", "press BACK_MENU", "wait 3", "press NEXT", "wait 0.5"); }

	// ---- J21 ----

	[Fact]
	public void HubOpensUpgradesSponsorsAndPicker()
	{
		Game g = new Game();
		g.StartSingleRace();
		Catch(g);
		TipToHub(g);
		g.Run("press UPGRADES");
		Assert.Contains("menu UpgradeMenu", g.Screen());
		Assert.DoesNotContain("menu SingleNextPlayMenu", g.Screen());
		g.Run("press BACK_MENU", "wait 0.5", "press SPONSORS");
		Assert.Contains("menu SponsorsMenu", g.Screen());
		g.Run("press BACK_MENU", "wait 0.5", "press CUSTOMIZE");
		Assert.Contains("menu PickerMenuSingle", g.Screen());
		Assert.DoesNotContain("menu SingleNextPlayMenu", g.Screen());
		Assert.False(GC.RaceRunning());
	}

	// ---- rules under the run end ----

	[Fact]
	public void ShorterRunKeepsBestAndTotalsAdd()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Gallop(1.5f);
		Catch(g);
		float best = GC.raceRunDistBEST;
		TipToHub(g);
		g.Run("press PLAY", "wait 0.1"); // the hub starts a fresh run
		Assert.True(GC.RaceRunning());
		Assert.True(GC.raceRunDist < 1f, "fresh run " + GC.raceRunDist);
		Catch(g);
		float second = GC.raceRunDist;
		Assert.True(second < best);
		Assert.Equal(best, GC.raceRunDistBEST);
		Assert.False(GC.newRaceBest);
		Assert.Equal(best + second, SaveLoadObj.savedGame.gameData.distanceTotal, 3);
		string[] save = File.ReadAllLines(g.SaveFile);
		Assert.Equal(best, float.Parse(save[5]), 3);
		Assert.Equal("2", save[6]);
		Assert.Contains("DeathTipsMenu/pageNumText: 2 of 7", g.Screen()); // the first tip is not shown again
		g.Run("wait 1.1", "press BACK_MENU", "wait 0.5");
		Assert.False(GC.singleEndMenu.newBestTextMesh.gameObject.activeInHierarchy);
		Assert.Contains("SingleEndMenu/raceDistBest/textDist: " + (int)best, g.Screen());
	}

	// ---- rules on the physics of the run ----

	[Fact]
	public void RoseUnderTheHorseAddsOneToTheBank()
	{
		Game g = new Game();
		g.StartSingleRace();
		int bank = GC.GetRedRoseCountTotal();
		GC.raceTrackSingle.SpawnSingleRose(GC.GetCurrentPlayer().transform.position);
		g.Run("wait 0.05");
		Assert.Equal(bank + 1, GC.GetRedRoseCountTotal());
		g.Run("wait 0.5"); // collected once: the rose is gone
		Assert.Equal(bank + 1, GC.GetRedRoseCountTotal());
	}

	[Fact]
	public void ObstacleBumpPushesTheHorseAway()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Gallop(1);
		HorsePlayer horse = GC.GetCurrentPlayer();
		Rigidbody2D body = horse.GetComponent<Rigidbody2D>();
		float vx = body.velocity.x;
		GC.raceTrackSingle.barrelPatternController.objSpawner.MakeObjWrapper(horse.transform.position + new Vector3(0.6f, 0f, 0f), 15f); // a barrel at its right
		g.Run("wait 0.1");
		Assert.True(body.velocity.x < vx - 0.03f, "pushed left: " + vx + " -> " + body.velocity.x);
	}

	// Track objects: a ring of four teapots made the way RaceTrackSingle.MakeTeapots makes one, radius 3: they orbit evenly spread, a quarter turn apart.
	[Fact]
	public void TeapotRingOfFourIsEvenlySpread()
	{
		Game g = new Game();
		g.StartSingleRace();
		ObjSpawner spawner = GC.raceTrackSingle.teapotSpawner;
		Vector3 centre = GC.GetCurrentPlayer().transform.position + new Vector3(0f, 10f, 0f); // ahead of the horse
		TeapotObj[] pots = new TeapotObj[4];
		for (int i = 0; i < 4; i++)
		{
			pots[i] = (TeapotObj)spawner.MakeObj(centre, spawner.RemoveOldObjs(15f));
			pots[i].rotationStartPos = centre;
			pots[i].SetGroupInfo(i, 4, 3f, 1);
		}
		g.Run("wait 0.1");
		for (int i = 0; i < 4; i++)
			Assert.Equal(3f * Mathf.Sqrt(2f), Vector2.Distance(pots[i].transform.position, pots[(i + 1) % 4].transform.position), 1); // each neighbour pair, 4.24 apart
	}
}
