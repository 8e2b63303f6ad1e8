/*
 * Drives the game from standard input. Main sets the culture, the PlayerPrefs and saved-game files
 * and the scene builder. It then loads the menu, runs one frame and prints a report. After that it
 * repeats read, execute and report until input ends or the engine asks to quit. Execute turns each
 * command into a touch, a method call on the scene's controller, a text edit, a key press, a wait
 * or a pause, and most commands then run frames. Report prints the status line built from the
 * objects Scenes keeps, then the last click's return value and the engine's recorded requests, and
 * clears both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host: plays the engine's part. Starts on the menu, reads one command a line from standard
/// input and prints a status line after each, then what the stand-ins were asked to do.
/// </summary>
public static class Program
{
	// what the last button's call returned, printed below the status line
	private static string returned;

	public static void Main(string[] args)
	{
		// Invariant culture makes float.Parse read "1.5" and the "0.00" formats write a dot on any
		// machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The first argument names the PlayerPrefs file and the second the saved-game file;
		// without them the defaults are playerprefs.json and null.
		PlayerPrefs.UseFile(args.Length > 0 ? args[0] : "playerprefs.json");
		GooglePlayGames.PlayGamesPlatform.savedGameFile = args.Length > 1 ? args[1] : null;
		// The builder must be set before the first scene loads, because it is what creates that
		// scene's objects.
		Engine.sceneBuilder = Scenes.Build;
		Engine.LoadFirstScene(Scenes.Menu);
		Engine.Frame();
		Report();
		string line;
		// The quit flag is checked before each read, so nothing more is read once the engine asks
		// to quit.
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				Execute(line.Trim());
			}
			catch (Exception error) when (error is ArgumentException || error is FormatException)
			{
				Console.WriteLine("error: " + error.Message);
			}
			Report();
		}
		// the engine keeps PlayerPrefs when the app ends
		PlayerPrefs.Save();
	}

	private static void Execute(string line)
	{
		// At most two parts: "tap 100 200" gives "tap" and "100 200". A blank line gives no words
		// and falls to the empty case.
		string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1] : string.Empty;
		switch (words.Length > 0 ? words[0] : string.Empty)
		{
			case "tap":
				string[] point = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				// Exactly two numbers touch that point; anything else touches the screen centre,
				// so "tap 10" touches the centre.
				Engine.Touch(point.Length == 2 ? new Vector3(float.Parse(point[0]), float.Parse(point[1])) : new Vector3(Screen.width / 2f, Screen.height / 2f));
				Frames(3);
				break;
			case "click":
				Click(argument);
				Frames(3);
				break;
			case "type":
				if (Scenes.levelInput == null)
				{
					throw new ArgumentException("no level field in this scene");
				}
				// The text is set directly and no frame runs.
				Scenes.levelInput.GetComponent<tk2dTextMesh>().text = argument;
				break;
			case "key":
				Engine.PressKey(Enum.Parse<KeyCode>(argument));
				Frames(3);
				break;
			case "wait":
				// Seconds become frames at 60 a second: "wait 0.5" runs 30 frames, and "wait 0.01"
				// rounds 0.6 up to 1.
				Frames((int)Math.Round(float.Parse(argument) * 60));
				break;
			case "pause":
				Engine.Pause();
				Frames(1);
				break;
			case "":
				break;
			default:
				throw new ArgumentException("unknown command " + line);
		}
	}

	// calls the named public method on the scene's controller, as a button would, and keeps what it returned
	private static void Click(string name)
	{
		// Only public instance methods with no parameters match. A null controller also gives null
		// and so reports no button.
		MethodInfo method = Scenes.controller?.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
		if (method == null)
		{
			throw new ArgumentException("no button " + name + " in this scene");
		}
		object result = method.Invoke(Scenes.controller, null);
		// A void method leaves nothing to print; a bool method that returned true prints "  =
		// True".
		returned = method.ReturnType == typeof(void) ? null : "  = " + result;
	}

	// frames at 60 a second, in real time
	private static void Frames(int count)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; frame <= count && !Engine.quitRequested; frame++)
		{
			Engine.Frame();
			// Integer target time of this frame: frame 3 is due at 3000/60 = 50 ms. Behind
			// schedule there is no sleep, and frames are never skipped.
			int ahead = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
			if (ahead > 0)
			{
				Thread.Sleep(ahead);
			}
		}
	}

	private static void Report()
	{
		Console.WriteLine(Status());
		if (returned != null)
		{
			Console.WriteLine(returned);
			// Cleared so a return value prints once, under the report that follows its click.
			returned = null;
		}
		foreach (string request in Engine.requests)
		{
			Console.WriteLine("  > " + request);
		}
		Engine.requests.Clear();
	}

	public static string Status()
	{
		GameSaveEntity save = PlayGamesUtil.Instance.gameSaveEntity;
		List<string> parts = new List<string> {
			"scene=" + Engine.loadedLevel, "level=" + save.currentLevel, "max=" + save.maxLevel,
			"coins=" + IAPUtils.Instance.getCoinBalance(), "slows=" + IAPUtils.Instance.getWheelSlowBalance(),
			"sound=" + (Utils.isSoundEnabled() ? "on" : "off")
		};
		// Only the menu and the result screens set levelLabel, so these parts appear only there.
		if (Scenes.levelLabel != null)
		{
			parts.Add("label=\"" + Shown(Scenes.levelLabel) + " " + Shown(Scenes.levelValue) + "\"");
			parts.Add("offset=" + Scenes.levelAnchor.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels.x);
			parts.Add("placeholder=\"" + Shown(Scenes.placeholder) + "\"");
			parts.Add("board=\"" + (Scenes.coinImage.activeSelf ? "coin " : "wheelslow ") + Shown(Scenes.balanceText) + "\"");
			parts.Add("soundButton=" + (Scenes.soundOn.activeSelf ? "on" : "off"));
			if (Scenes.choosePanel.activeSelf)
			{
				parts.Add("choosePanel");
			}
		}
		if (Scenes.adsButton != null && Scenes.adsButton.activeSelf)
		{
			parts.Add("adsButton");
		}
		if (Scenes.gameManager != null)
		{
			// The ball stack is a private field of GameManager, read by reflection as a plain
			// list.
			System.Collections.IList stack = (System.Collections.IList)typeof(GameManager)
				.GetField("throwableBalls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scenes.gameManager);
			int onWheel = 0;
			for (int i = 0; i < Scenes.wheel.transform.childCount; i++)
			{
				// Only direct children of the wheel tagged ball count, so balls already stuck to
				// it.
				onWheel += Scenes.wheel.transform.GetChild(i).gameObject.tag == "ball" ? 1 : 0;
			}
			Quaternion turn = Scenes.wheel.transform.localRotation;
			// The turn is about z only, so z = sin(a/2) and w = cos(a/2). Atan2 gives a/2 in
			// radians, and ×360/π gives degrees. The +360 and %360 move the result into 0 to 360,
			// so -90 shows as 270.
			double angle = (Math.Atan2(turn.z, turn.w) * 360 / Math.PI + 360) % 360;
			Vector3 position = Scenes.wheel.transform.position;
			parts.Add("left=" + stack.Count);
			parts.Add("onWheel=" + onWheel);
			// Counts every active ball-tagged object in the scene, the waiting ball included.
			parts.Add("balls=" + GameObject.FindGameObjectsWithTag("ball").Length);
			parts.Add("angle=" + angle.ToString("0.0"));
			parts.Add("pos=" + position.x.ToString("0.00") + "," + position.y.ToString("0.00"));
			parts.Add("scale=" + Scenes.wheel.transform.localScale.x.ToString("0.00"));
			if (Scenes.slowButton.activeSelf)
			{
				parts.Add("slowButton");
			}
			if (Shown(Scenes.slowCountDown) != string.Empty)
			{
				parts.Add("countdown=" + Shown(Scenes.slowCountDown));
			}
			if (Visible(Scenes.levelText))
			{
				parts.Add("title=\"" + Shown(Scenes.levelText) + "\"");
			}
		}
		if (Scenes.popupText != null && Visible(Scenes.popupText))
		{
			parts.Add("popup=\"" + Shown(Scenes.popupText) + "\"");
		}
		return string.Join(" ", parts);
	}

	// the text a text mesh shows: no more than its maxChars characters
	private static string Shown(GameObject textObject)
	{
		tk2dTextMesh mesh = textObject.GetComponent<tk2dTextMesh>();
		// With maxChars 3, "12345" shows as "123".
		return mesh.text.Length > mesh.maxChars ? mesh.text.Substring(0, mesh.maxChars) : mesh.text;
	}

	private static bool Visible(GameObject textObject)
	{
		// Blank text or an alpha under 0.1 counts as hidden.
		return Shown(textObject).Trim() != string.Empty && textObject.GetComponent<tk2dTextMesh>().color.a >= 0.1f;
	}
}
