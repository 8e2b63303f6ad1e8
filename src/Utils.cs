/*
 * Static helpers shared across scenes. Level progression and counters change PlayGamesUtil's save
 * entity and then save it. Text comes from LanguageManager, and tk2d popups are sized, shown and
 * faded here. The bonus display alternates between coin and wheel-slow balances, and sound is
 * switched on and off through PlayerPrefs. PlayerPrefs keys also carry a level result from the
 * play scene to the win or lose scene: loadWinLoseLevel writes them and the isLastLevel* methods
 * read them back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;
using GooglePlayGames;
using DG.Tweening;

public  class Utils  {

	// get current level
	public static int getCurrentLevel() {
		return PlayGamesUtil.Instance.gameSaveEntity.currentLevel;
	}

	/// <summary>
	/// Returns [gameOver, congrats]. When current equals max and the next level exists, both
	/// advance and congrats is true (5/5 becomes 6/6). When current equals max and no next level
	/// exists, nothing changes and gameOver is true. When replaying an earlier level, only current
	/// advances, and only if a next level exists. The save is written in every case.
	/// </summary>
	public static List<bool> operateLevelPassed() {
		bool gameOver = false;
		bool congrats = false;
		if (PlayGamesUtil.Instance.gameSaveEntity.currentLevel == PlayGamesUtil.Instance.gameSaveEntity.maxLevel) {
			if (Levels.wheelLevels.ContainsKey(PlayGamesUtil.Instance.gameSaveEntity.maxLevel +1)) {
				PlayGamesUtil.Instance.gameSaveEntity.maxLevel++;
				PlayGamesUtil.Instance.gameSaveEntity.currentLevel++;
				congrats = true;
			} else {
				gameOver = true;
			}
		} else if (Levels.wheelLevels.ContainsKey(PlayGamesUtil.Instance.gameSaveEntity.currentLevel +1)) {
			PlayGamesUtil.Instance.gameSaveEntity.currentLevel++;
		}
		PlayGamesUtil.Instance.SaveToBothResources (false);
					     //gameOver, congrats
        return new List<bool>() { gameOver, congrats };
	}

	public static int getWheelFreezeBonusCount() {
		return IAPUtils.Instance.getWheelSlowBalance();
	}

	public static void useOneWheelFreezeBonus(){
		IAPUtils.Instance.spendOneWheelSlowBonus ();
	}

	public static void setWheelFreezeBonusCount(int countLeft){
		PlayGamesUtil.Instance.gameSaveEntity.wheelFreezeBonusCount = countLeft;
		PlayGamesUtil.Instance.SaveToBothResources ();
	}

	public static void updateLanguage() {
	}

	/// <summary>
	/// Compares the name of the SystemLanguage enum value, accepting either capitalisation.
	/// </summary>
	public static bool isLanguageTr() {
		string systemLanguage = Application.systemLanguage.ToString ();
		if (systemLanguage.Equals ("Turkish") || systemLanguage.Equals ("turkish")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// A null key returns null without any lookup.
	/// </summary>
	public static string getTranslation(string key) {
		if (key == null) {
			return null;
		}
		return LanguageManager.Instance.GetTextValue (key);
	}

	/// <summary>
	/// Returns null for levels that have no tooltip entry, so callers must check for null;
	/// otherwise the stored key is translated.
	/// </summary>
	public static string getTooltipOfLevel(int currentLevel) {
		if (!Levels.levelTooltips.ContainsKey (currentLevel)) {
			return null;
		}
		return getTranslation (Levels.levelTooltips[currentLevel]);
	}

	/// <summary>
	/// Hit test against a box centred on gameObject's world position and sized by wheelSlowGroup's
	/// untrimmed sprite bounds, with edges inclusive. For example, a button at (0,0) with bounds
	/// 2x1 accepts x in [-1,1] and y in [-0.5,0.5]. An inactive object or a null group gives false.
	/// </summary>
	public static bool isClickingOnBonus(GameObject gameObject, GameObject wheelSlowGroup) {
		if (!gameObject.activeSelf) {
			return false;
		}
		if (wheelSlowGroup == null) {
			return false;
		}
		Vector2 mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
		tk2dSprite wheelSlowGroupSprite = wheelSlowGroup.GetComponent<tk2dSprite>();
		Bounds bounds = wheelSlowGroupSprite.GetUntrimmedBounds();
		
		Vector2 buttonPosition = (Vector2)gameObject.transform.position;
		if ((buttonPosition.x - bounds.size.x / 2) <= mousePosition.x) {
			if ((buttonPosition.x + bounds.size.x / 2) >= mousePosition.x) {
				if ((buttonPosition.y - bounds.size.y / 2) <= mousePosition.y) {
					if ((buttonPosition.y + bounds.size.y / 2) >= mousePosition.y) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Strings made only of whitespace count as empty.
	/// </summary>
	public static bool isEmptyOrNull(string str) {
		if (str == null || str.Trim().Length == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Setting maxChars to 0 and fading both parts with zero duration hides the popup at once.
	/// </summary>
	public static void HideUIPopupLevel(GameObject popupBackgroundObj, GameObject popupTextObj) {
		tk2dTextMesh popupTextObjTextMesh = popupTextObj.GetComponent<tk2dTextMesh>();
		popupTextObjTextMesh.maxChars = 0;
		popupBackgroundObj.GetComponent<tk2dSlicedSprite> ().DOFade (0, 0);
		popupTextObj.GetComponent<tk2dTextMesh> ().DOFade (0, 0);
	}

	public static void CreateUIPopupLabel(string msg, GameObject popupBackgroundObj, GameObject popupTextObj) {
		CreateUIPopupLabel (msg, popupBackgroundObj, popupTextObj, false);
	}
	
	public static void CreateUIPopupLabel(string msg, GameObject popupBackgroundObj, GameObject popupTextObj, bool forUI) {
		if (isEmptyOrNull (msg)) {
			return;
		}
		tk2dTextMesh popupTextObjTextMesh = popupTextObj.GetComponent<tk2dTextMesh>();
		// maxChars only grows, so the message is never cut off: a limit of 20 with a 35-character
		// message becomes 35, while a limit of 40 stays 40.
		popupTextObjTextMesh.maxChars = (msg.Length > popupTextObjTextMesh.maxChars) ? msg.Length : popupTextObjTextMesh.maxChars;
		popupTextObjTextMesh.text = msg;
		tk2dSlicedSprite popupBackgroundObjSprite = popupBackgroundObj.GetComponent<tk2dSlicedSprite>();
		Bounds size = popupTextObjTextMesh.GetEstimatedMeshBoundsForString (msg);
		// For UI, the width is at least POPUP_BG_MIN_WIDTH_UI. A measured height under 125 uses
		// POPUP_BG_MIN_HEIGH_UI; otherwise the height is doubled, so 150 becomes 300. The other
		// branch scales the mesh bounds by PIXEL_PER_UNIT.
		if (forUI) {
			float x = size.size.x < GlobalConstants.POPUP_BG_MIN_WIDTH_UI ? GlobalConstants.POPUP_BG_MIN_WIDTH_UI : size.size.x;
			float y = size.size.y < 125 ? GlobalConstants.POPUP_BG_MIN_HEIGH_UI : size.size.y * 2;
			popupBackgroundObjSprite.dimensions = new Vector2 (x, y);
		} else {
			popupBackgroundObjSprite.dimensions = new Vector2 (size.size.x * GlobalConstants.PIXEL_PER_UNIT, size.size.y * GlobalConstants.PIXEL_PER_UNIT);
		}
		// Zero-duration fades make the background and text visible at once.
		popupBackgroundObj.GetComponent<tk2dSlicedSprite> ().DOFade (255, 0);
		popupTextObj.GetComponent<tk2dTextMesh> ().DOFade (255, 0);
	}

	public static bool FadeOutPopupInTime(GameObject popupBackgroundObj, GameObject popupTextObj) {
		return FadeOutPopupInTime (popupBackgroundObj, popupTextObj, 2f);
	}

	/// <summary>
	/// Starts fade-to-zero tweens over the given duration, which is 2 seconds in the overload
	/// above, and returns true unconditionally.
	/// </summary>
	public static bool FadeOutPopupInTime(GameObject popupBackgroundObj, GameObject popupTextObj, float duration) {
		popupBackgroundObj.GetComponent<tk2dSlicedSprite> ().DOFade (0, duration);
		popupTextObj.GetComponent<tk2dTextMesh> ().DOFade (0, duration);
		return true;
	}

	/// <summary>
	/// When the scheduled time is reached, it schedules the next swap after the display plus fade
	/// interval and resets the text alpha to 1. It then toggles the display: a showing coin image
	/// switches to the wheel image with the wheel-slow balance, otherwise the coin image comes back
	/// with the coin balance. If any object is null, it returns without advancing the time.
	/// </summary>
	public static void AnimateBonusObjectDisplays(GameObject bonusCoinImage, GameObject bonusWheelImage, GameObject bonusCoinTextObj, ref float bonusImageReplaceTime) {
		if (bonusCoinImage == null || bonusWheelImage == null || bonusCoinTextObj == null) {
			return;
		}
		if (bonusImageReplaceTime <= Time.time) {
			bonusImageReplaceTime = Time.time + GlobalConstants.BONUS_COIN_IMAGES_DISPLAY_INTERVAL_IN_SEC + GlobalConstants.BONUS_COIN_IMAGES_FADE_INTERVAL_IN_SEC;
			tk2dTextMesh bonusCoinTextObjMesh = bonusCoinTextObj.GetComponent<tk2dTextMesh> ();
			bonusCoinTextObjMesh.color = new Color (bonusCoinTextObjMesh.color.r, bonusCoinTextObjMesh.color.g,
				                            bonusCoinTextObjMesh.color.b, 1f);
			if (bonusCoinImage.activeSelf) {
				bonusCoinTextObjMesh.text = IAPUtils.Instance.getWheelSlowBalance() + " x";
				bonusCoinImage.SetActive (false);
				bonusWheelImage.SetActive (true);
				tk2dSprite bonusWheelImageSprite = bonusWheelImage.GetComponent<tk2dSprite>();
				Color colorT = bonusWheelImageSprite.color;
				bonusWheelImageSprite.color = new Color (colorT.r, colorT.g,
				                                         colorT.b, 1f);
			} else {
				bonusCoinTextObjMesh.text = IAPUtils.Instance.getCoinBalance()+ " x";
				bonusCoinImage.SetActive (true);
				bonusWheelImage.SetActive (false);
				tk2dSprite bonusCoinImageSprite = bonusCoinImage.GetComponent<tk2dSprite>();
				Color colorT = bonusCoinImageSprite.color;
				bonusCoinImageSprite.color = new Color (colorT.r, colorT.g,
				                                         colorT.b, 1f);
			}
		}
	}

	/// <summary>
	/// Clears the four end-of-level flags in GlobalConstants, ready for a fresh level.
	/// </summary>
	public static void PrepareGameStatus(){
		GlobalConstants.GAME_OVER = false;
		GlobalConstants.GAME_OVER_PROGRESS = false;
		GlobalConstants.LEVEL_WIN = false;
		GlobalConstants.LEVEL_WIN_PROGRESS = false;
	}

	/// <summary>
	/// Stores each flag as 1 or 0, saves PlayerPrefs, and then loads the win or lose scene, which
	/// reads the flags back through the isLastLevel* methods. Unset keys read as 0, meaning false.
	/// </summary>
	public static void loadWinLoseLevel(bool winLevel, bool processedToEnd, bool deserveCoin) {
		if (winLevel) {
			PlayerPrefs.SetInt ("winLevel", 1);
		} else {
			PlayerPrefs.SetInt ("winLevel", 0);
		}
		if (processedToEnd) {
			PlayerPrefs.SetInt ("processedToEnd", 1);
		} else {
			PlayerPrefs.SetInt ("processedToEnd", 0);
		}
		if (deserveCoin) {
			PlayerPrefs.SetInt ("deserveCoin", 1);
		} else {
			PlayerPrefs.SetInt ("deserveCoin", 0);
		}
		PlayerPrefs.Save ();
		if (winLevel) {
			Application.LoadLevel ("Whell2DWin");
		} else {
			Application.LoadLevel ("Whell2DLose");
		}
	}
	
	public static bool isLastLevelWon() {
		if (PlayerPrefs.GetInt ("winLevel") == 1) {
			return true;
		} else {
			return false;
		}
	}
	
	public static bool isLastLevelProcessedToEnd() {
		if (PlayerPrefs.GetInt ("processedToEnd") == 1) {
			return true;
		} else {
			return false;
		}
	}

	public static bool isLastLevelDeservedCoin() {
		if (PlayerPrefs.GetInt ("deserveCoin") == 1) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Sets deserveCoinDisplayed to 1; nothing in this class clears it.
	/// </summary>
	public static void setDeserveCoinPopupDisplayed() {
		PlayerPrefs.SetInt ("deserveCoinDisplayed", 1);
		PlayerPrefs.Save ();
	}
	
	public static bool getDeserveCoinPopupDisplayed() {
		if (PlayerPrefs.GetInt ("deserveCoinDisplayed") == 1) {
			return true;
		} else {
			return false;
		}
	}

	public static void setFailCount(int failCount) {
		PlayerPrefs.SetInt ("failCount", failCount);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Returns 0 when no fail count has been stored.
	/// </summary>
	public static int getFailCount() {
		return PlayerPrefs.GetInt ("failCount");
	}

	/// <summary>
	/// Produces zero-padded "HH:MM" and drops leftover seconds. For example, if the constants are
	/// an hour and a minute in ms, 5,430,000 ms gives 1 h and 30 min, shown as "01:30"; hours above
	/// 99 print with three digits.
	/// </summary>
	public static string convertMilisecondsToHour (long milisecond) {
		string timeHour = string.Empty;
		int hours =(int) (milisecond / GlobalConstants.HOUR_IN_MS);
		milisecond -= hours * GlobalConstants.HOUR_IN_MS;
		int minutes = (int) (milisecond / GlobalConstants.MIN_IN_MS); 
		timeHour += (hours < 10 ? "0" + hours : "" + hours) + ":";
		timeHour += (minutes < 10 ? "0" + minutes : "" + minutes);
		return timeHour;
	}

	/// <summary>
	/// Does nothing when sound is disabled, the object is null or the object has no AudioSource.
	/// </summary>
	public static void playSound(GameObject soundObject) {
		if (isSoundEnabled () && soundObject != null) {
			AudioSource specificSoundAudioSource = null;
			if ((specificSoundAudioSource = soundObject.GetComponent<AudioSource>())!= null){
				specificSoundAudioSource.Play();
			}
		}
	}
	
	/// <summary>
	/// Like playSound, it is skipped while sound is disabled.
	/// </summary>
	public static void stopSound(GameObject soundObject) {
		if (isSoundEnabled () && soundObject != null) {
			AudioSource specificSoundAudioSource = null;
			if ((specificSoundAudioSource = soundObject.GetComponent<AudioSource>())!= null){
				specificSoundAudioSource.Stop();
			}
		}
	}

	public static bool isSoundEnabled() {
		// Defaults to 1, so sound counts as on until the player turns it off.
		return PlayerPrefs.GetInt (GlobalConstants.SOUND_ON_OFF_STATUS, 1) == 1;
	}
	public static void setSoundOnOffStatus(bool status) {
		PlayerPrefs.SetInt (GlobalConstants.SOUND_ON_OFF_STATUS, (status ? 1 : 0));
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Returns the ball body to a free, dynamic state with no drag, spin or gravity and the default
	/// mass. It unparents any "ballFX" child, then unparents the ball itself and resets its scale
	/// and rotation to identity.
	/// </summary>
	public static void clearBallRidigbodyToInitialStatus(Rigidbody2D rb, Transform transform) {
		rb.angularDrag = 0f;
		rb.angularVelocity = 0f;
		rb.drag = 0f;
		rb.mass = GlobalConstants.BALL_DEFAULT_MASS;
		rb.gravityScale = 0f;
		rb.isKinematic = false;
		Transform ballFXTransform = transform.Find("ballFX");
		if (ballFXTransform != null) {
			ballFXTransform.parent = null;
		}
		transform.parent = null;
		transform.localScale = new Vector3 (1,1,1);
		transform.localRotation = new Quaternion (0, 0 , 0, 1);
	}

	// it returns positive values if angle is positive
	public static double ConvertToRadians(double angle) {
		// Degrees to radians, for example 90 gives π/2.
		return (Math.PI / 180) * angle;
	}

	public static void IgnoreAllCollision(bool ignore) {
		// Toggles collisions only between the Default layer and itself.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Default"),LayerMask.NameToLayer("Default"), ignore);
	}

	public static void setQualitySettings() {
	}

    public static int getMaxGameLevel()
    {
        // The number of entries in wheelLevels, which callers use as the highest level.
        return Levels.wheelLevels.Count;
    }

}
