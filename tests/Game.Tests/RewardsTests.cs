// Rewards, economy and shop (jobs J22-J30): video, free gift, spin wheel, redeem, upgrades, purchases, and the rose bank and ad throttle they rest on.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RewardsTests
{
	/// <summary>A new game's first short run, caught by the creeper: the results stripes are on screen.</summary>
	static Game AfterRun(float playedBefore = 0f)
	{
		Game g = new Game();
		g.StartSingleRace();
		GC.AdsPlayTimeAdd(playedBefore); // earlier play time toward the ad throttle
		g.RunToResults();
		return g;
	}

	static GameController GC => GameController.staticGC;

	// J22: after a run with a minute of play behind it, the results offer the video; it plays, then a gold rose lands in the bank.
	[Fact]
	public void RewardedVideoGivesGoldRose()
	{
		Game g = AfterRun(60f);
		Assert.Contains("WATCH_VIDEO[videoButton]", g.Screen());
		g.Run("press WATCH_VIDEO", "wait 1");
		Assert.True(UnityEngine.Advertisements.Advertisement.isShowing);
		Assert.Equal(0, GC.GetGoldRoseCountTotal());
		g.Run("wait 5");
		Assert.Equal(1, GC.GetGoldRoseCountTotal());
		Assert.Contains("menu SingleNextPlayMenu", g.Screen());
		Assert.Contains("goldRoseCollectedTextMesh: 1", g.Screen());
		Assert.False(GC.AdCanShow()); // the throttle restarts after a reward
	}

	// J23: the free gift on the results stripes gives ~300 red roses, saves the next-gift time, and is not offered again at once.
	[Fact]
	public void FreeGiftOnceThenWaits()
	{
		Game g = AfterRun();
		Assert.Contains("FREE GIFT!", g.Screen());
		g.Run("press FREE_GIFT", "wait 2.5");
		int red = GC.GetRedRoseCountTotal();
		Assert.InRange(red, 300, 340);
		long next = SaveLoadObj.savedGame.gameData.nextFreeGiftTime;
		Assert.InRange(next - SaveLoadObj.FindTime(), 6 * 3600 - 60, 6 * 3600);
		Assert.Contains(next.ToString(), File.ReadAllLines(g.SaveFile));
		g.Run("press PLAY", "wait 0.5");
		g.RunToResults();
		Assert.DoesNotContain("FREE GIFT!", g.Screen());
		if (g.Screen().Contains("FREE_GIFT")) g.Run("press FREE_GIFT", "wait 2");
		Assert.InRange(GC.GetRedRoseCountTotal(), red, red + 20); // only roses picked up on the run
	}

	// J24: from the hub with red roses, open the wheel and drag it: the spin costs 5 roses, the wheel stops on a prize, awards it and saves.
	[Fact]
	public void SpinWheelSpendsAndAwards()
	{
		Game g = AfterRun();
		GC.AddRedRoseCollect(20);
		g.Run("press NEXT", "wait 1", "open SpinWheelMenu", "wait 0.5");
		Assert.Contains("menu SpinWheelMenu", g.Screen());
		g.Run("drag SpinWheelMenu.spinWheelObj 150 80", "wait 0.2");
		Assert.Equal(15, GC.GetRedRoseCountTotal());
		g.Run("wait 12");
		int red = GC.GetRedRoseCountTotal(), gold = GC.GetGoldRoseCountTotal();
		SpinWheelObj wheel = g.host.Find("SpinWheelMenu.spinWheelObj").GetComponent<SpinWheelObj>();
		// the prize: blank, 5/20/50 red roses, a gold rose (10 here) or a free spin (1000 here)
		Assert.Contains(red - 15 + 10 * gold + 1000 * (wheel.HasFreeSpin() ? 1 : 0), new[] { 0, 5, 20, 50, 10, 1000 });
		Assert.Equal(10, wheel.spinCostRoses);
		Assert.Contains("spinWheelObj/bankShowObj/roseCount: " + red, g.Screen());
		new Game(g.saveDir);
		Assert.Equal(1, SaveLoadObj.savedGame.gameData.statSpinwheelUsed);
		Assert.Equal(red, GC.GetRedRoseCountTotal());
		Assert.True(SingleNextPlayMenu.spinWheelMessageDone); // opening the wheel retires the hub's wheel prompt, saved
	}

	// J24: dragging the wheel with the mouse down its left side, letting go just past the point left of its centre (where the angle wraps from +180 to -180): it spins on the way the drag went, counter-clockwise.
	[Fact]
	public void SpinWheelDragDownLeftSide()
	{
		Game g = AfterRun();
		GC.AddRedRoseCollect(20);
		g.Run("press NEXT", "wait 1", "open SpinWheelMenu", "wait 0.5");
		GameObject wheel = g.host.Find("SpinWheelMenu.spinWheelObj");
		Vector3 c = wheel.transform.position;
		Vector3 At(float deg) => Camera.main.WorldToScreenPoint(c + 2f * new Vector3(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad), 0f));
		Input.mousePosition = At(150f);
		EngineHost.SendMessageTo(wheel, "OnMouseDown");
		g.Run("wait 0.02");
		for (float a = 160f; a <= 190f; a += 10f) { Input.mousePosition = At(a); g.Run("wait 0.02"); } // above-left to below-left
		EngineHost.SendMessageTo(wheel, "OnMouseUp");
		float z = wheel.transform.eulerAngles.z, turned = 0f;
		for (int i = 0; i < 10; i++) { g.Run("wait 0.02"); turned += Mathf.DeltaAngle(z, wheel.transform.eulerAngles.z); z = wheel.transform.eulerAngles.z; }
		Assert.Equal(15, GC.GetRedRoseCountTotal()); // the spin was paid for
		Assert.InRange(turned, 20f, 120f); // counter-clockwise at a spin's pace, about 75 degrees in 0.2 s
	}

	static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Main menu → RedeemMenu, REDEEM_CODE, types the code; waits for the server's answer.</summary>
	static Game Redeem(Func<string, string> answer, string code)
	{
		int port = FreePort();
		using (RewardsServer.Start(port, answer))
		{
			Game g = new Game(rewards: "http://127.0.0.1:" + port + "/Remote/RemoteV2.aspx");
			g.Run("open RedeemMenu", "press REDEEM_CODE", "type " + code);
			for (int i = 0; i < 20; i++) { g.Run("wait 0.1"); System.Threading.Thread.Sleep(50); }
			return g;
		}
	}

	// J25: a code the server grants 5 gold roses for: the gold arrives, the "worked" banner shows and the save holds it.
	[Fact]
	public void RedeemCodeGrantsGold()
	{
		string asked = null;
		Game g = Redeem(c => { asked = c; return "5,0,0,0,0"; }, "4711");
		Assert.Equal("4711", asked);
		Assert.Equal(5, GC.GetGoldRoseCountTotal());
		Assert.True(g.host.Find("RedeemMenu.codeWorkedObjRoses").activeSelf);
		Assert.False(g.host.Find("RedeemMenu.codeFailedObj").activeSelf);
		new Game(g.saveDir);
		Assert.Equal(5, GC.GetGoldRoseCountTotal());
	}

	// J25: the replacement server refuses every code: nothing granted, the "failed" banner shows.
	[Fact]
	public void RedeemCodeRefused()
	{
		Game g = Redeem(null, "4711");
		Assert.True(g.host.Find("RedeemMenu.codeFailedObj").activeSelf);
		Assert.Equal(0, GC.GetGoldRoseCountTotal());
		Assert.False(File.Exists(g.SaveFile));
	}

	// J26: one gold rose buys the first upgrade level, kept in the save across a restart; with no gold left the next level is not bought.
	[Fact]
	public void UpgradeBoughtWithGoldAndSaved()
	{
		Game g = AfterRun();
		GC.AddGoldRoseCollect(1);
		g.Run("press NEXT", "wait 1", "press UPGRADES", "wait 0.5", "press OPEN_UPGRADE1", "wait 0.3", "press BUY_UPGRADE1", "wait 0.3");
		Assert.Equal(0, GC.GetGoldRoseCountTotal());
		Assert.Equal(1, GameController.upgradeAmounts[0]);
		g.Run("press BUY_UPGRADE1", "wait 0.3");
		Assert.Equal(1, GameController.upgradeAmounts[0]);
		Assert.Equal(0, GC.GetGoldRoseCountTotal());
		new Game(g.saveDir);
		Assert.Equal(1, SaveLoadObj.savedGame.gameData.upgradePowers[0]);
		Assert.Equal(1, GameController.upgradeAmounts[0]);
	}

	// J27: the store answers unpaid: a rose pack purchase adds no gold, saves nothing, and the shop drops its "waiting" back to the buy buttons.
	[Fact]
	public void RosePackPurchaseFails()
	{
		Game g = new Game();
		g.Run("open RoseShopMenu", "wait 0.6", "press PURCHASE_ROSE_BUNCH", "wait 0.5");
		Assert.Equal(0, GC.GetGoldRoseCountTotal());
		Assert.False(g.host.Find("RoseShopMenu.waitingButtonObj").activeSelf);
		Assert.Contains("PURCHASE_ROSE_BUNCH[bunchButton]", g.Screen());
		Assert.False(File.Exists(g.SaveFile));
	}

	// J28: removing TV ads is not bought from an unpaid store: the flag stays off and the offer stays.
	[Fact]
	public void RemoveAdsPurchaseFails()
	{
		Game g = new Game();
		g.Run("open RoseShopMenu", "wait 0.6", "press PURCHASE_REMOVE_ADS", "wait 0.5");
		Assert.False(RoseShopMenu.removeTVAds);
		Assert.Contains("PURCHASE_REMOVE_ADS[removeTVButton]", g.Screen());
	}

	// J29: unlocking all party tracks is not bought from an unpaid store.
	[Fact]
	public void UnlockAllPurchaseFails()
	{
		Game g = new Game();
		GC.racesRunCountParty = 2; // the tracks button shows after two party races
		g.PastFirstTime("PARTY");
		g.Run("open TrackMenu", "wait 0.5", "open UnlockAllTracksMenu", "wait 0.5");
		EngineHost.SendMessageTo(g.host.Find("UnlockAllTracksMenu.iapButtonBuy"), "OnMouseDown"); // the store answers on the next frame
		Assert.True(g.host.Find("UnlockAllTracksMenu.waitingButtonObj").activeSelf);
		Assert.DoesNotContain("BUY_PARTY_MODE", g.Screen()); // no second buy while waiting
		g.Run("wait 0.1");
		Assert.False(UnlockAllTracksMenu.purchasedUnlockAll);
		Assert.False(g.host.Find("UnlockAllTracksMenu.unlockedAllGroup").activeSelf);
		Assert.Contains("menu UnlockAllTracksMenu: BUY_PARTY_MODE", g.Screen()); // the refusal brings the buy button back at once
		Assert.False(g.host.Find("UnlockAllTracksMenu.waitingButtonObj").activeSelf);
	}

	// J30: restore brings nothing back from an unpaid store; a remove-ads the test marked paid returns (the shop's receipt check).
	[Fact]
	public void RestorePurchases()
	{
		Game g = new Game();
		g.Run("open RoseShopMenu", "press RESTORE_PURCHASES", "wait 0.6");
		Assert.False(RoseShopMenu.removeTVAds);
		Assert.False(UnlockAllTracksMenu.purchasedUnlockAll);
		g.Run("press BACK_MENU", "wait 0.3");
		UnityEngine.Purchasing.StandInStore.MarkPaid("removetvads");
		g.Run("open RoseShopMenu", "wait 0.6");
		Assert.True(RoseShopMenu.removeTVAds);
		Assert.DoesNotContain("PURCHASE_REMOVE_ADS", g.Screen());
		Assert.True(g.host.Find("RoseShopMenu.noAdsMessage").activeSelf);
	}

	// Rose bank rules: a power-up is not bought without enough red roses (the bank never goes below 0); with enough it is
	// bought and subtracted; losing a rose at 0 keeps 0.
	[Fact]
	public void RoseBankSpendGuards()
	{
		Game g = new Game();
		g.StartSingleRace();
		g.Run("press POWERUP_EXPLOSION", "wait 0.1");
		Assert.Equal(0, GC.GetRedRoseCountTotal());
		GC.SubtractRedRoseCollect();
		Assert.Equal(0, GC.GetRedRoseCountTotal());
		GC.AddRedRoseCollect(7);
		g.Run("wait 0.1", "press POWERUP_EXPLOSION", "wait 0.1");
		Assert.Equal(2, GC.GetRedRoseCountTotal());
		Assert.Contains("pbuttonArray0/costText: 16", g.Screen());
		GC.SubtractRedRoseCollect();
		Assert.Equal(1, GC.GetRedRoseCountTotal());
	}

	// Spin guard: with fewer red roses than a spin costs, the hub offers no spin wheel.
	[Fact]
	public void NoSpinWheelWithoutRoses()
	{
		Game g = AfterRun();
		g.Run("press NEXT", "wait 1");
		Assert.True(GC.GetRedRoseCountTotal() < 5);
		Assert.Contains("menu SingleNextPlayMenu", g.Screen());
		Assert.DoesNotContain("SpinWheelMenu", g.Screen());
	}

	// Ad throttle: the video is not offered until a minute of racing has added up.
	[Fact]
	public void AdThrottleCountsRacingTime()
	{
		Game g = new Game();
		g.StartSingleRace();
		GC.AdsPlayTimeAdd(58f);
		Assert.False(GC.AdCanShow());
		g.Gallop(4);
		Assert.True(GC.AdCanShow());
	}
}
