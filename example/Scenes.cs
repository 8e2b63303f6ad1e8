/*
 * Creates each scene's objects by hand when the engine calls Build with a scene name, and keeps
 * static references to them. Program reads those references for its status line and its click and
 * type commands. Build first clears every reference and adds a main camera. It then calls the
 * builder for the menu, the level, the win and lose screens or the shop. Unknown names get only
 * the camera. The menu and result builders share BuildCommon, which fills the controller's fields
 * through out parameters and sets the shared status references in the same step.
 */
using UnityEngine;

/// <summary>
/// Builds each scene's objects the way the scene files would, and keeps what the status line reads.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The scene name the engine starts on, and the scene the shop's back key returns to.
	/// </summary>
	public const string Menu = "Menu";

	// the menu's or result screen's controller, or the shop's store, whose methods the buttons call
	public static object controller;
	// what the status line reads in the current scene
	public static GameObject popupText;
	/// <summary>
	/// Only the menu and result screens set levelInput, choosePanel and placeholder. Only the
	/// result screens set adsButton. Only the level sets gameManager and the fields after it.
	/// </summary>
	public static GameObject levelInput;
	public static GameObject choosePanel;
	public static GameObject levelLabel;
	public static GameObject levelValue;
	public static GameObject levelAnchor;
	public static GameObject placeholder;
	public static GameObject coinImage;
	public static GameObject balanceText;
	public static GameObject soundOn;
	public static GameObject adsButton;
	public static GameManager gameManager;
	public static GameObject wheel;
	public static GameObject levelText;
	public static GameObject slowButton;
	public static GameObject slowCountDown;

	public static void Build(string sceneName)
	{
		// Cleared so the status of a new scene never reads objects from the previous one. Status
		// checks the null guards levelLabel, gameManager, adsButton and popupText.
		popupText = levelInput = choosePanel = levelLabel = levelValue = levelAnchor = placeholder = null;
		coinImage = balanceText = soundOn = adsButton = wheel = levelText = slowButton = slowCountDown = null;
		gameManager = null;
		controller = null;
		// Every scene gets this camera, tagged MainCamera, at z -10.
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		// A name with no case gets only the camera and a null controller, so every click fails
		// there.
		switch (sceneName)
		{
			case Menu:
				BuildMenu();
				break;
			case "Whell2DBlue":
				BuildLevel();
				break;
			case "Whell2DWin":
			case "Whell2DLose":
				BuildResult();
				break;
			case "Whell2DBlueShop":
				// The shop builds no status objects; its buttons are the public methods of
				// IAPUtils.Instance.
				controller = IAPUtils.Instance;
				new GameObject("shopBackKey").AddComponent<ShopBackKey>();
				break;
		}
	}

	private static void BuildMenu()
	{
		// analytics starts before the menu sends the stored counts
		new GameObject("UnityAnalytics").AddComponent<UnityAnalyticsIntegration>();
		UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
		controller = ui;
		// Each out argument is also assigned to the matching static field inside BuildCommon, so
		// the controller and the status line see the same objects.
		BuildCommon(out ui.bonusCoinImage, out ui.bonusWheelImage, out ui.bonusCoinTextObj, out ui.popupBackgroundObj, out ui.popupTextObj,
			out ui.soundOnObject, out ui.soundOffObject, out ui.currentLevelTextLabelObj, out ui.currentLevelTextValueObj, out ui.currentLevelTextParentObj);
		ui.chooseLevelGrandPanel = choosePanel = new GameObject("chooseLevelPanel");
		ui.currentLevelValueInputText = levelInput = Text("levelInput", choosePanel);
		ui.chooseLevelPanelLevelInputPlaceHolderText = placeholder = Text("levelInputPlaceHolder", choosePanel);
		ui.pressClickSound = Sound("clickSound");
	}

	private static void BuildResult()
	{
		WinLoseManager manager = new GameObject("WinLoseManager").AddComponent<WinLoseManager>();
		controller = manager;
		BuildCommon(out manager.bonusCoinImage, out manager.bonusWheelImage, out manager.bonusCoinTextObj, out manager.popupBackgroundObj, out manager.popupTextObj,
			out manager.soundOnObject, out manager.soundOffObject, out manager.currentLevelTextLabelObj, out manager.currentLevelTextValueObj, out manager.currentLevelTextParentObj);
		manager.chooseLevelGrandParentPanel = choosePanel = new GameObject("chooseLevelPanel");
		manager.chooseLevelPanelcurrentLevelValueInputText = levelInput = Text("levelInput", choosePanel);
		manager.chooseLevelPanelLevelInputPlaceHolderText = placeholder = Text("levelInputPlaceHolder", choosePanel);
		manager.skipLevelPanel = new GameObject("skipLevelPanel");
		// The status line shows adsButton while this object is active.
		manager.rewardedAdsContainerObject = adsButton = new GameObject("rewardedAdsContainer");
	}

	// the parts the menu and the result screens share
	private static void BuildCommon(out GameObject bonusCoinImage, out GameObject bonusWheelImage, out GameObject bonusCoinTextObj,
		out GameObject popupBackgroundObj, out GameObject popupTextObj, out GameObject soundOnObject, out GameObject soundOffObject,
		out GameObject currentLevelTextLabelObj, out GameObject currentLevelTextValueObj, out GameObject currentLevelTextParentObj)
	{
		// The status board reads coinImage.activeSelf to tell whether the coin or the wheel-slow
		// balance is shown.
		bonusCoinImage = coinImage = Sprite("bonusCoinImage", null, 0.5f);
		bonusWheelImage = Sprite("bonusWheelImage", null, 0.5f);
		bonusCoinTextObj = balanceText = Text("bonusCoinText", null);
		popupBackgroundObj = new GameObject("popupBackground");
		popupBackgroundObj.AddComponent<tk2dSlicedSprite>();
		popupTextObj = popupText = Text("popupText", null);
		soundOnObject = soundOn = new GameObject("soundOn");
		soundOffObject = new GameObject("soundOff");
		currentLevelTextParentObj = levelAnchor = new GameObject("currentLevelText");
		// The status line reads this anchor's AnchorOffsetPixels.x as offset.
		currentLevelTextParentObj.AddComponent<tk2dCameraAnchor>();
		currentLevelTextLabelObj = levelLabel = Text("currentLevelLabel", currentLevelTextParentObj);
		currentLevelTextValueObj = levelValue = Text("currentLevelValue", currentLevelTextParentObj);
	}

	// the wheel turns at the top, the balls wait below it, the wheel-slow button sits at the bottom right
	private static void BuildLevel()
	{
		// The sprite is 2.5 wide and the collider radius is 1.25, half of it. The ball likewise
		// pairs 0.5 with 0.25. With centres at y 2 and -2.5, the gap between their edges is 4.5 -
		// 1.25 - 0.25 = 3.
		wheel = Sprite("wheel", null, 2.5f);
		wheel.transform.position = new Vector2(0, 2);
		wheel.AddComponent<CircleCollider2D>().radius = 1.25f;
		// The wheel was moved to (0, 2) first, so these children at the origin get local position
		// (0, -2).
		Child("wheelShadow", wheel);
		Child("wheelCenter", wheel);

		GameObject ball = Sprite("ball", null, 0.5f);
		// The tag is what Status and FindGameObjectsWithTag count as a ball.
		ball.tag = "ball";
		ball.transform.position = new Vector2(0, -2.5f);
		ball.AddComponent<BallScript>().wheelObject = wheel;
		// Gravity scale 0 keeps the ball from falling in the physics step while it waits.
		ball.AddComponent<Rigidbody2D>().gravityScale = 0;
		ball.AddComponent<CircleCollider2D>().radius = 0.25f;
		ball.AddComponent<Renderer>();
		Text("ballText", ball);

		slowButton = new GameObject("wheelSlowButton");
		// Moved before its children are added, so they stay at the world origin with local
		// position (0, 4).
		slowButton.transform.position = new Vector2(0, -4);
		slowButton.AddComponent<SpriteRenderer>();
		GameObject slowGroup = Sprite("wheelSlowGroup", slowButton, 1);
		GameObject slowCount = Child("wheelSlowCount", slowButton);
		slowCountDown = Text("wheelSlowCountDown", slowButton);
		GameObject slowCircle = Child("wheelSlowCircle", slowButton);

		WheelScript wheelScript = wheel.AddComponent<WheelScript>();
		wheelScript.bonusCircleMaterial = new Material();
		wheelScript.wheelFreezeBonusObject = slowButton;
		wheelScript.wheelFreezeBonusGroupObject = slowGroup;
		wheelScript.whellFreezeBonusCountObject = slowCount;
		wheelScript.whellFreezeBonusCountTextObject = Text("wheelSlowCountText", slowCount);
		wheelScript.wheelFreezeBonusCountDownObject = slowCountDown;
		wheelScript.wheelFreezeBonusCircleObject = slowCircle;

		// GameManager is created last, so every object its fields refer to already exists.
		gameManager = new GameObject("GameManager").AddComponent<GameManager>();
		gameManager.whellObject = wheel;
		gameManager.ballObject = ball;
		gameManager.levelTextObject = levelText = Text("levelText", null);
		gameManager.wheelFreezeBonusObject = slowButton;
		gameManager.wheelSlowGroup = slowGroup;
		gameManager.popupBackgroundObj = new GameObject("popupBackground");
		gameManager.popupBackgroundObj.AddComponent<tk2dSlicedSprite>();
		gameManager.popupTextObj = popupText = Text("popupText", null);
		gameManager.gameBackgroundSound = Sound("gameBackgroundSound");
		gameManager.throwBallSound = Sound("throwBallSound");
		// Only the throw sound is muted; the others play.
		gameManager.throwBallSound.GetComponent<AudioSource>().mute = true;
		gameManager.gameOverSound = Sound("gameLoseSound");
		gameManager.gameWinSound = Sound("gameWinSound");
	}

	// the shop screen's back key: the phone's back button returns to the menu
	private class ShopBackKey : MonoBehaviour
	{
		private void Update()
		{
			// Reads the engine's key input, so the command "key Escape" leaves the shop for the
			// menu.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.LoadLevel(Menu);
			}
		}
	}

	private static GameObject Child(string name, GameObject parent)
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null)
		{
			// Parenting keeps the new object's world position at the origin, so its local position
			// becomes minus the parent's position.
			gameObject.transform.parent = parent.transform;
		}
		return gameObject;
	}

	private static GameObject Text(string name, GameObject parent)
	{
		GameObject gameObject = Child(name, parent);
		gameObject.AddComponent<tk2dTextMesh>();
		return gameObject;
	}

	private static GameObject Sprite(string name, GameObject parent, float size)
	{
		GameObject gameObject = Child(name, parent);
		// The size is square: Sprite("ball", null, 0.5f) gives 0.5 by 0.5.
		gameObject.AddComponent<tk2dSprite>().size = new Vector2(size, size);
		return gameObject;
	}

	private static GameObject Sound(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.AddComponent<AudioSource>();
		return gameObject;
	}
}
