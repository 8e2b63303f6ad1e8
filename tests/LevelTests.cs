/*
 * Plays whole sessions through HostSession.Run, which takes a prefs file from HostSession.Prefs
 * and a script of commands: clicks on named handlers, taps, key presses and waits in seconds. It
 * returns a first Step for the starting screen and then one Step per command, so steps[i] is the
 * state after the i-th command. Each Step is read by key, as text or through Number. It also
 * carries the requests the game made during that command, such as sounds or quitting.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>Playing levels from the start command.</summary>
public class LevelTests
{
	[Fact]
	public void ThrownBallsStickAndTurnWithTheWheelUntilTheLevelIsWon()
	{
		List<string> commands = new List<string> { "click OnPlayClick" };
		// Commands 2 to 13 are six tap-and-wait pairs and commands 14 and 15 are two more waits,
		// so the run gives 16 Steps, steps[0] to steps[15].
		for (int i = 0; i < 6; i++)
		{
			commands.Add("tap");
			commands.Add("wait 0.6");
		}
		commands.Add("wait 0.6");
		commands.Add("wait 1.4");
		List<Step> steps = HostSession.Run(HostSession.Prefs(), commands.ToArray());

		Step level = steps[1];
		Assert.Equal("Whell2DBlue", level["scene"]);
		Assert.Equal("6", level["left"]);
		Assert.Equal("Tap to throw a ball at the wheel.", level["popup"]);
		Assert.Equal("Level 1", level["title"]);
		for (int i = 1; i <= 6; i++)
		{
			// The i-th wait is command 2*i+1; for example, i = 6 gives steps[13], where no ball is
			// left and all six sit on the wheel.
			Step afterWait = steps[2 * i + 1];
			Assert.Equal(6 - i, (int)afterWait.Number("left"));
			Assert.Equal(i, (int)afterWait.Number("onWheel"));
		}
		// a stuck ball turns with the wheel: the wheel keeps turning, no ball hit another
		Assert.True(steps[13].Number("angle") > steps[12].Number("angle"));
		Assert.Contains("sound played gameWinSound", steps[13].requests);
		// steps[14] comes 0.6 s after the last ball landed, and the Win scene shows only after the
		// further 1.4 s of steps[15].
		Assert.InRange(steps[14].Number("scale"), 0.1f, 0.9f);
		Step won = steps[15];
		Assert.Equal("Whell2DWin", won["scene"]);
		// Winning level 1 while it is the highest reached raises both the current and the highest
		// level to 2.
		Assert.Equal("2", won["level"]);
		Assert.Equal("2", won["max"]);
	}

	[Fact]
	public void ABallHittingABallLosesAndPooledBallsServeTheNextLevels()
	{
		string prefs = HostSession.Prefs();
		// The second ball is thrown only 0.15 s after the first and strikes it, so after 1.5 s the
		// lose screen shows. Commands 6 to 9 then replay level 1, win it with Space, play level 2
		// and wait.
		List<Step> steps = HostSession.Run(prefs, "click OnPlayClick", "tap", "wait 0.15", "tap", "wait 1.5",
			"click OnPlayClick", "key Space", "click OnPlayClick", "wait 0.5");

		Assert.Contains("sound played gameLoseSound", steps[5].requests);
		Assert.Equal("Whell2DLose", steps[5]["scene"]);
		Assert.Equal("1", steps[5]["level"]);
		// replaying: the fallen balls are back in the stack, none left over
		Assert.Equal("6", steps[6]["left"]);
		Assert.Equal("6", steps[6]["balls"]);
		// level 2 starts with its six preset balls on the wheel, turning with it
		Step levelTwo = steps[8];
		Assert.Equal("2", levelTwo["level"]);
		Assert.Equal("6", levelTwo["onWheel"]);
		Assert.Equal("12", levelTwo["balls"]);
		Assert.Equal("Whell2DBlue", steps[9]["scene"]);
		Assert.Equal("6", steps[9]["onWheel"]);
		Assert.True(steps[9].Number("angle") > levelTwo.Number("angle"));
		// The single loss is counted in failCount, which the prefs file still holds after the run.
		Assert.Equal(1, HostSession.PrefsInt(prefs, "failCount"));
	}

	[Fact]
	public void TwoTimedSegmentsChangeTheWheelsDirection()
	{
		// The waits put steps[2], steps[3] and steps[4] at 2.4 s, 3.6 s and 4.2 s after level 14
		// opens.
		List<Step> steps = HostSession.Run(HostSession.Prefs("currentLevel:14#maxLevel:14"), "click OnPlayClick", "wait 2.4", "wait 1.2", "wait 0.6");

		// Between 3.6 s and 4.2 s the wheel turns back 0.6 × 90 = 54 degrees, so the angle falls
		// by 50 to 58.
		Assert.True(steps[2].Number("angle") > steps[1].Number("angle"));
		// the second segment, after 3 s, turns the other way at 90 degrees a second
		Assert.InRange(steps[3].Number("angle") - steps[4].Number("angle"), 50, 58);
	}

	[Fact]
	public void ATapSegmentHoldsUntilATap()
	{
		List<Step> steps = HostSession.Run(HostSession.Prefs("currentLevel:80#maxLevel:80"), "click OnPlayClick", "wait 0.5", "tap");

		// More than 40 degrees in 0.5 s, over 80 degrees a second, before any tap; after the tap
		// the angle falls, so the next segment turns the other way.
		Assert.True(steps[2].Number("angle") > steps[1].Number("angle") + 40);
		Assert.True(steps[3].Number("angle") < steps[2].Number("angle"));
	}

	[Fact]
	public void AMovingLevelMovesTheWheel()
	{
		List<Step> steps = HostSession.Run(HostSession.Prefs("currentLevel:16#maxLevel:16"), "click OnPlayClick", "wait 0.5");

		// pos is text whose first comma-separated part is x: near 0 when level 16 opens, 0.3 to
		// 0.5 after 0.5 s.
		Assert.InRange(float.Parse(steps[1]["pos"].Split(',')[0]), 0f, 0.1f);
		Assert.InRange(float.Parse(steps[2]["pos"].Split(',')[0]), 0.3f, 0.5f);
	}

	[Fact]
	public void AWheelSlowHalvesTheWheelsSpeedFor20Seconds()
	{
		// The lose screen offers OnAdsClick, whose rewarded video grants one wheel slow. The tap
		// at screen point (624, 128) then lands on the slow button rather than throwing a ball.
		List<Step> steps = HostSession.Run(HostSession.Prefs(), "click OnPlayClick", "tap", "wait 0.15", "tap", "wait 1.5",
			"click OnAdsClick", "click OnPlayClick", "tap 624 128", "wait 1");

		Assert.False(steps[1].Has("slowButton"));
		Assert.Equal("1", steps[6]["slows"]);
		Assert.Equal("You won a wheel slow!", steps[6]["popup"]);
		Assert.True(steps[7].Has("slowButton"));
		Step slowed = steps[8];
		// Using the slow spends it and starts a 20 s countdown that shows 19 straight away; it
		// throws no ball, so six are left.
		Assert.Equal("19", slowed["countdown"]);
		Assert.Equal("0", slowed["slows"]);
		Assert.Equal("6", slowed["left"]);
		// At half speed the wheel turns about 45 degrees in the one second waited.
		Assert.InRange(steps[9].Number("angle") - slowed.Number("angle"), 43, 47);
	}

	[Fact]
	public void SpaceWinsAtOnceAndEscapeQuits()
	{
		List<Step> steps = HostSession.Run(HostSession.Prefs(), "click OnPlayClick", "key Space", "click OnPlayClick", "key Escape", "wait 1");

		Assert.Equal("Whell2DWin", steps[2]["scene"]);
		Assert.Equal("2", steps[2]["level"]);
		Assert.Contains("quit", steps[4].requests);
		// Five Steps for five commands: the wait after Escape adds none, so the run ends at the
		// quit.
		Assert.Equal(5, steps.Count);
	}
}
