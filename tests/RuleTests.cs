/*
 * Calls the game's rules directly instead of through a command script. The constructor makes a
 * fresh prefs file with HostSession.Prefs and keeps the shared save from PlayGamesUtil.Instance.
 * Each test can then set levels on that save before calling Utils, IAPUtils or Scenes, with
 * Engine.Frame and Engine.Touch driving frames and touches.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules the level rests on.</summary>
public class RuleTests
{
	private readonly GameSaveEntity save;

	public RuleTests()
	{
		HostSession.Prefs();
		save = PlayGamesUtil.Instance.gameSaveEntity;
	}

	[Fact]
	public void AWinAdvancesTheLevelAndUnlocksOnlyAtTheFrontier()
	{
		save.currentLevel = save.maxLevel = 5;
		// The first flag is set only at the last level and the second only when a win raises
		// maxLevel. From 5 of 5 both levels become 6; from 3 of 6 only currentLevel moves; at the
		// last level, 202, neither moves.
		Assert.Equal(new List<bool> { false, true }, Utils.operateLevelPassed());
		Assert.Equal((6, 6), (save.currentLevel, save.maxLevel));

		save.currentLevel = 3;
		Assert.Equal(new List<bool> { false, false }, Utils.operateLevelPassed());
		Assert.Equal((4, 6), (save.currentLevel, save.maxLevel));

		save.currentLevel = save.maxLevel = Utils.getMaxGameLevel();
		Assert.Equal(new List<bool> { true, false }, Utils.operateLevelPassed());
		Assert.Equal((202, 202), (save.currentLevel, save.maxLevel));
	}

	[Fact]
	public void TheWheelSlowButtonIsHitUpToItsEdges()
	{
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject button = new GameObject("wheelSlowButton");
		GameObject group = new GameObject("wheelSlowGroup");
		group.AddComponent<tk2dSprite>().size = new Vector2(1, 1);
		// its right and bottom edges lie on the screen's right and bottom edges
		button.transform.position = new Vector2(2.3125f, -4.5f);

		// Screen point (720, 0) is the corner where the button's right and bottom edges meet; one
		// pixel further right or below misses.
		Assert.True(Touching(new Vector3(720, 0), button, group));
		Assert.False(Touching(new Vector3(721, 0), button, group));
		Assert.False(Touching(new Vector3(720, -1), button, group));
		// A null group, or an inactive button, never counts as a hit.
		Assert.False(Touching(new Vector3(720, 0), button, null));
		button.SetActive(false);
		Assert.False(Touching(new Vector3(720, 0), button, group));
		Application.LoadLevel("Whell2DBlueShop");
		Engine.Frame();
	}

	private static bool Touching(Vector3 screenPoint, GameObject button, GameObject group)
	{
		Engine.Touch(screenPoint);
		return Utils.isClickingOnBonus(button, group);
	}

	[Fact]
	public void TheSlowDownCountdownShowsWholeSecondsThenTenths()
	{
		save.currentLevel = save.maxLevel = 1;
		IAPUtils.Instance.give1WheelBonus();
		Scenes.Build("Whell2DBlue");
		Engine.Frame();
		// The touch on the slow button spends the single slow given above.
		Engine.Touch(new Vector3(624, 128));
		Engine.Frame();
		List<string> shown = new List<string>();
		// Records the text at the start of each frame for 20 s plus 5 frames, so the indices below
		// assume 60 frames a second. Index 17 * 60 - 5 falls just over 3 s before the end and
		// shows whole seconds; 17 * 60 + 30 falls 2.5 s before the end and shows tenths.
		for (int frame = 0; frame < 20 * 60 + 5; frame++)
		{
			shown.Add(Scenes.slowCountDown.GetComponent<tk2dTextMesh>().text);
			Engine.Frame();
		}

		Assert.Equal("19", shown[1]);
		Assert.Equal("3", shown[17 * 60 - 5]);
		Assert.Matches(new Regex(@"^2\.[0-9]$"), shown[17 * 60 + 30]);
		// Once the 20 s are over the text is empty and no slow is left.
		Assert.Equal(string.Empty, shown[shown.Count - 1]);
		Assert.Equal(0, IAPUtils.Instance.getWheelSlowBalance());
		Application.LoadLevel("Whell2DBlueShop");
		Engine.Frame();
	}
}
