// Party play: training, party races with places and wins, track choice, the free-race gate and the winners circle.
using System;
using System.Text.RegularExpressions;
using Xunit;

public class PartyTests
{
	/// <summary>
	/// Every test reads the controller through this static, so assertions see whichever controller
	/// the latest Game built; after new Game(g.saveDir) the values checked come from that reload.
	/// </summary>
	static GameController GC => GameController.staticGC;

	/// <summary>Main menu PARTY, through the first-time pages, to the party picker.</summary>
	static Game Party(UnityEngine.RuntimePlatform? platform = null)
	{
		Game g = new Game(platform: platform);
		g.PastFirstTime("PARTY");
		g.Run("wait 0.2");
		return g;
	}

	/// <summary>Picker PLAY (training), training PLAY, the countdown: the party race runs.</summary>
	internal static Game PartyRace(UnityEngine.RuntimePlatform? platform = null)
	{
		Game g = Party(platform);
		// The first PLAY leaves the picker for training, the second starts the countdown; 3.1
		// seconds covers the 3, 2, 1 shown a second apart, so the race is running on return.
		g.Run("press PLAY", "wait 0.2", "press PLAY", "wait 3.1");
		return g;
	}

	/// <summary>Each player taps left, right in turn with their keys (player n: keys[n]), for the given rounds or until done.</summary>
	static void Tap(Game g, string keys, int rounds, Func<bool> done = null)
	{
		// Each pair drives a fixed seat, whatever its place in the string: as these tests show, ZX
		// moves p[0], NM p[1], OP p[2] and QW p[3].
		string[] k = keys.Split(' ');
		// done is checked only before a round, so a round always finishes; with "ZX QW" one round
		// sends key Z, key Q, then key X, key W, each held 0.04 s.
		for (int r = 0; r < rounds && (done == null || !done()); r++)
			for (int side = 0; side < 2; side++)
				foreach (string pair in k)
					g.Run("key " + pair[side] + " 0.04");
	}

	/// <summary>
	/// Splitting "a WATCH_VIDEO b WATCH_VIDEO" gives three pieces, so the count is 2.
	/// </summary>
	static int Count(string s, string what) => s.Split(what).Length - 1;

	/// <summary>
	/// Horses run along y and start near 0, so y serves as distance run.
	/// </summary>
	static float Y(int player) => GC.GetPlayers()[player].transform.position.y;

	[Fact]
	public void TrainingHorsesRunOnTheirKeysThenPlayCountsDown()
	{
		Game g = Party();
		Assert.Contains("menu PickerMenu", g.Screen());
		g.Run("press PLAY", "wait 0.5");
		string s = g.Screen();
		Assert.Contains("menu TrainingMenu", s);
		Assert.Contains("TrainingMenu/pickTimeText/textSeconds: 29", s);
		Assert.True(GC.TrainingActive());
		Tap(g, "ZX QW", 8);
		// Only the seats whose keys were tapped (0 and 3) move during training.
		Assert.True(Y(0) > 2f && Y(3) > 2f, "trained horses ran: " + Y(0) + " " + Y(3));
		Assert.True(Y(1) < 0.5f && Y(2) < 0.5f, "untouched horses stayed: " + Y(1) + " " + Y(2));
		g.Run("press PLAY", "wait 0.2");
		s = g.Screen();
		Assert.DoesNotContain("menu TrainingMenu", s);
		Assert.Contains("touchAreas3/countdownText: 3", s);
		// Leaving training puts every horse back on the start line.
		Assert.True(Y(0) < 0.5f, "the race starts on the line");
		g.Run("wait 1");
		Assert.Contains("touchAreas0/countdownText: 2", g.Screen());
		g.Run("wait 2");
		Assert.True(GC.RaceRunning());
		Assert.Contains("menu PauseMenuParty", g.Screen());
	}

	[Fact]
	public void PartyRacePlacesInFinishingOrderWinsTimesAndForcedEnd()
	{
		Game g = PartyRace();
		HorsePlayer[] p = GC.GetPlayers();
		// p[2] gets one round of taps so it is not dropped as untouched; p[3] gets none.
		Tap(g, "OP", 1); // player 3 stays in the race; player 4 drops out
		Tap(g, "NM", 5);
		// Five rounds of NM alone give p[1] the lead, so p[1] finishes first while p[0] still has
		// winPlace -1.
		Tap(g, "NM ZX", 200, () => p[1].winPlace >= 0);
		Assert.Equal(-1, p[0].winPlace);
		Assert.Contains("touchAreas1/winText: 1st Place", g.Screen());
		Assert.Contains("RaceHUDParty/timeTextEndObj/textSeconds: 09", g.Screen());
		// winsIntList counts wins per seat, so only index 1 has one.
		Assert.Equal(new[] { 0, 1, 0, 0 }, GC.winsIntList);
		Tap(g, "ZX", 100, () => p[0].winPlace >= 0);
		Assert.Contains("touchAreas0/winText: 2nd Place", g.Screen());
		// playersWinTimes is indexed by finishing place: [0] is the winner's time (p[1]), [1] the
		// runner-up's.
		float t1 = GameController.playersWinTimes[0], t2 = GameController.playersWinTimes[1];
		Assert.True(t1 > 5f && t2 > t1, t1 + " " + t2);
		Assert.True(GC.RaceRunning(), "the race waits for the forced end");
		Assert.Contains("menu PauseMenuParty: WINNERS_CIRCLE", g.Screen());
		// The invariant culture writes the seconds with a dot on any machine; the extra 1.1 s lets
		// the winners menu appear after the forced end.
		g.Run("wait " + (GC.raceRunTimeForceEnd + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 1.1");
		string s = g.Screen();
		Assert.Contains("menu WinnersMenu: PLAY[playButton] CUSTOMIZE[customizeButton]", s);
		// Seats that had not crossed the line by the forced end are marked didNotFinish, including
		// p[2], which stayed in the race.
		Assert.True(p[2].didNotFinish && p[3].didNotFinish && !p[0].didNotFinish);
		Assert.Contains("WinnersMenu/textNameWinner: Player 2", s);
		// The first row uses the template objects; each later place is a (Clone) copy, in
		// finishing order.
		Assert.Contains("WinnersMenu/textNameWinner(Clone): Player 1", s);
		Assert.Contains("WinnersMenu/textPlaceWinner: 1st", s);
		Assert.Contains("WinnersMenu/textPlaceWinner(Clone): 2nd", s);
		Assert.Contains("WinnersMenu/finishTimeCopy/textSeconds: " + ((int)t1).ToString("00"), s);
		Assert.Contains("WinnersMenu/finishTimeCopy(Clone)/textSeconds: " + ((int)t2).ToString("00"), s);
		Assert.Equal(1, GC.racesRunCountParty);
		// Loading the same save folder again must give the same party race count, so the count is
		// saved.
		new Game(g.saveDir);
		Assert.Equal(1, GC.racesRunCountParty);
	}

	[Fact]
	public void WinnersCircleButtonEndsTheRaceAtOnceAndTrashClearsTheWin()
	{
		Game g = PartyRace();
		HorsePlayer[] p = GC.GetPlayers();
		Tap(g, "NM", 1); // player 2 stays in the race
		Tap(g, "ZX", 200, () => p[0].winPlace >= 0);
		g.Run("press WINNERS_CIRCLE", "wait 1.1");
		string s = g.Screen();
		Assert.Contains("menu WinnersMenu", s);
		// The winners menu came up although raceRunTimeForceEnd (over 8 s) had not passed: the
		// button ends the race at once.
		Assert.True(GC.raceRunTimeForceEnd > 8f, "ended before the forced end");
		Assert.True(p[1].didNotFinish && p[2].didNotFinish && p[3].didNotFinish && !p[0].didNotFinish);
		Assert.Contains("WinnersMenu/textNameWinner: Player 1", s);
		// A row for a seat that did not finish shows "--" for its time.
		Assert.Contains("WinnersMenu/finishTimeCopy(Clone)/textSeconds: --", s);
		g.Run("press CUSTOMIZE", "wait 0.5");
		Assert.Contains("menu PickerMenu", g.Screen());
		Assert.Equal(1, GC.winsIntList[0]);
		// After TRASH is pressed with 1.7, seat 0's win is cleared and the button leaves the
		// picker.
		g.Run("press TRASH 1.7", "wait 0.2");
		Assert.Equal(0, GC.winsIntList[0]);
		Assert.DoesNotContain("TRASH", g.Screen());
	}

	[Fact]
	public void WinnersCirclePlayRunsTheNextRaceAndCustomizeOpensThePicker()
	{
		Game g = PartyRace();
		g.Run("press RESTART", "wait 1.1");
		Assert.Contains("menu WinnersMenu", g.Screen());
		// RESTART before anyone finishes ends the race with every seat marked didNotFinish.
		Assert.True(Array.TrueForAll(GC.GetPlayers(), h => h.didNotFinish));
		g.Run("press PLAY", "wait 0.2");
		string s = g.Screen();
		Assert.DoesNotContain("menu WinnersMenu", s);
		Assert.Contains("touchAreas0/countdownText: 3", s);
		g.Run("wait 3", "press RESTART", "wait 1.1", "press CUSTOMIZE", "wait 0.3");
		s = g.Screen();
		Assert.Contains("menu PickerMenu", s);
		// Both the first race and the one started from the winners menu are counted.
		Assert.Equal(2, GC.racesRunCountParty);
	}

	[Fact]
	public void TrackMenuAfterTwoRacesUnlocksByVideoAndStartsOnTheChosenTrack()
	{
		Game g = PartyRace();
		g.Run("press RESTART", "wait 1.1", "press CUSTOMIZE", "wait 0.3");
		// After one race the picker offers no TrackMenu; it appears only after the second.
		Assert.DoesNotContain("open TrackMenu", g.Screen());
		g.Run("press PLAY", "wait 0.2", "press PLAY", "wait 3.1", "press RESTART", "wait 1.1", "press CUSTOMIZE", "wait 0.3", "open TrackMenu", "wait 0.3");
		// Four tracks are locked, each with a WATCH_VIDEO button.
		Assert.Equal(4, Count(g.Screen(), "WATCH_VIDEO"));
		g.Run("press SELECT_TRACK#2", "wait 0.5");
		Assert.True(UnityEngine.Advertisements.Advertisement.isShowing);
		Assert.Contains("menu TrackMenu", g.Screen());
		// A locked track only starts an ad; the chosen index changes when the ad ends during the
		// next wait, and one video button goes.
		Assert.Equal(0, GC.raceTrackPartyIndex);
		g.Run("wait 4");
		Assert.Equal(1, GC.raceTrackPartyIndex);
		Assert.Equal(3, Count(g.Screen(), "WATCH_VIDEO"));
		g.Run("press SELECT_TRACK#2", "wait 0.2");
		string s = g.Screen();
		Assert.DoesNotContain("menu TrackMenu", s);
		Assert.Contains("touchAreas0/countdownText: 3", s);
		// Once unlocked, the same button starts the countdown on partyTracks[1].
		Assert.Same(GC.partyTracks[1], GC.RaceTrackCurrent());
	}

	[Fact]
	public void FreeRaceGateAfterFourRacesWantsAVideoThenPlayCountsDown()
	{
		Game g = PartyRace();
		// Races 2 to 4 follow the first, so the fifth start attempt meets the gate.
		for (int race = 2; race <= 4; race++)
			g.Run("press RESTART", "wait 1.1", "press PLAY", "wait 3.1");
		g.Run("press RESTART", "wait 1.1", "press PLAY", "wait 0.2");
		string s = g.Screen();
		Assert.Contains("menu PartyPayMenu: WATCH_VIDEO", s);
		Assert.DoesNotContain("PLAY", s);
		Assert.DoesNotContain("countdownText", s);
		g.Run("press WATCH_VIDEO", "wait 0.5");
		Assert.True(UnityEngine.Advertisements.Advertisement.isShowing);
		Assert.DoesNotContain("PLAY", g.Screen());
		g.Run("wait 4");
		Assert.Contains("menu PartyPayMenu: PLAY", g.Screen());
		g.Run("press PLAY", "wait 0.2");
		s = g.Screen();
		Assert.DoesNotContain("menu PartyPayMenu", s);
		Assert.Contains("touchAreas0/countdownText: 3", s);
		new Game(g.saveDir);
		// The reload shows four free races used and a future time before the next free race.
		Assert.Equal(4, SaveLoadObj.savedGame.gameData.freeRaceCount);
		Assert.True(SaveLoadObj.savedGame.gameData.nextFreeRaceTime > SaveLoadObj.FindTime());
	}

	[Fact]
	public void FreeRaceGateBranches()
	{
		Game g = Party();
		GameData d = SaveLoadObj.savedGame.gameData;
		g.Run("press PLAY", "wait 0.2");
		// no free races, the wait still running: the pay menu; the wait runs out there: PLAY
		d.freeRaceCount = SaveLoadObj.freeRaceMax;
		d.nextFreeRaceTime = SaveLoadObj.FindFutureTime(2);
		g.Run("press PLAY", "wait 0.2");
		Assert.Contains("menu PartyPayMenu: WATCH_VIDEO", g.Screen());
		Assert.DoesNotContain("countdownText", g.Screen());
		// Setting a 60 s difference directly checks the clock's format; the regex allows other
		// lines between minutes and seconds.
		g.host.Find("PartyPayMenu.hourTextGroup").GetComponent<HourTextGroup>().UpdateTimeDifference(60); // a whole minute to wait reads 0:01:00
		Assert.Matches("hourTextGroup/textMinutes: 01\n(.*\n)*.*hourTextGroup/textSeconds: 00", g.Screen());
		d.nextFreeRaceTime = SaveLoadObj.FindTime();
		g.Run("wait 1.2");
		Assert.Contains("menu PartyPayMenu: PLAY", g.Screen()); // the video offer and the wait go with their group
		Assert.DoesNotContain("WATCH_VIDEO", g.Screen());
		g.Run("press PLAY", "wait 0.2");
		Assert.Contains("countdownText: 3", g.Screen());
		// the wait ran out before the race: straight to the countdown, free races start again
		d.freeRaceCount = SaveLoadObj.freeRaceMax;
		// A wait that already ran out lets PrepareRace start the race and reset the count to 1 and
		// the time to 0.
		d.nextFreeRaceTime = SaveLoadObj.FindTime() - 1;
		GC.PrepareRace();
		g.Run("wait 0.2");
		Assert.DoesNotContain("menu PartyPayMenu", g.Screen());
		Assert.Contains("countdownText: 3", g.Screen());
		Assert.Equal(1, d.freeRaceCount);
		Assert.Equal(0, d.nextFreeRaceTime);
		// unlock-all bought: no gate
		d.freeRaceCount = 9;
		d.nextFreeRaceTime = SaveLoadObj.FindFutureTime(2);
		// With purchasedUnlockAll set, nine used races and a future wait still give no pay menu.
		UnlockAllTracksMenu.purchasedUnlockAll = true;
		GC.PrepareRace();
		g.Run("wait 0.2");
		Assert.DoesNotContain("menu PartyPayMenu", g.Screen());
		Assert.Contains("countdownText: 3", g.Screen());
	}

	[Fact] // J7
	public void PlayersRaceWithThePatternTheyPicked()
	{
		Game g = Party();
		g.Run("press PREVIOUS#5", "wait 0.2", "press PREVIOUS#5", "wait 0.2"); // player 1's silk picker: the pattern after next
		// Two PREVIOUS presses on player 1's silk picker show a pattern; the regex takes its
		// object name, such as silkFrontObjs plus a number.
		string picked = Regex.Match(g.Screen(), @"silkSelectCopy\(Clone\)/(silkFrontObjs\d+):").Groups[1].Value;
		g.Run("press PLAY", "wait 0.2", "press PLAY", "wait 3.1");
		// The race shows a clone of that same pattern under player 1's touch area (touchAreas0).
		Assert.Contains("touchAreas0/" + picked + "(Clone):", g.Screen());
	}

	[Fact]
	public void SeatsNobodyTappedLeaveAtTheFlaggedCheckpointAndTheRaceEndsWithoutThem()
	{
		Game g = PartyRace();
		HorsePlayer[] p = GC.GetPlayers();
		// The back blocker stands at the start and is gone once p[0] passes y 10.5.
		Assert.True(GC.partyTracks[0].backBlocker.activeSelf);
		Tap(g, "ZX OP", 100, () => Y(0) > 10.5f);
		Assert.False(GC.partyTracks[0].backBlocker.activeSelf);
		Assert.True(p[0].gameObject.activeSelf && !p[0].didNotFinish && p[2].gameObject.activeSelf && !p[2].didNotFinish);
		// Seats never tapped (p[1], p[3]) are switched off and marked didNotFinish there; p[2],
		// tapped with OP, stays.
		Assert.True(!p[1].gameObject.activeSelf && p[1].didNotFinish && !p[3].gameObject.activeSelf && p[3].didNotFinish);
		Assert.DoesNotContain("touchAreas3", g.Screen());
		Tap(g, "ZX", 200, () => p[0].winPlace >= 0);
		// The race keeps going while a seat still in it has not finished, and ends when p[2]
		// finishes.
		Assert.True(GC.RaceRunning(), "player 3 still runs");
		Tap(g, "OP", 200, () => p[2].winPlace >= 0);
		Assert.False(GC.RaceRunning());
		Assert.Contains("menu WinnersMenu", g.Screen());
	}
}
