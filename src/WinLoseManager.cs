/*
 * Runs the menu screen shown between levels. Start localizes text, hides panels, grants rewards
 * and shows popups for how the last level ended, then shows ads. Update quits on Escape, fades a
 * timed popup two seconds after it appeared, and calls replaceUI. replaceUI animates the bonus
 * displays every frame, but rewrites the level label and rewarded-ad button only while the static
 * requireUIUpdate flag is set. The public On*Click handlers play a click sound, then load scenes,
 * buy or skip levels, toggle sound or open the level chooser.
 */
using UnityEngine;

public class WinLoseManager : MonoBehaviour {

	public GameObject bonusCoinTextObj;
	public GameObject currentLevelTextLabelObj;
	public GameObject currentLevelTextValueObj;
	public GameObject currentLevelTextParentObj;
	public GameObject chooseLevelGrandParentPanel;
	public GameObject chooseLevelPanelPlayButtonText;
	public GameObject chooseLevelPanelPlayCancelText;
	public GameObject chooseLevelPanelChooseLevelLabel;
	public GameObject chooseLevelPanelLevelInputPlaceHolderText;
	public GameObject chooseLevelPanelcurrentLevelValueInputText;

	public GameObject popupBackgroundObj;
	public GameObject popupTextObj;

	public GameObject bonusCoinImage;
	public GameObject bonusWheelImage;
	private float bonusImageReplaceTime = 0;

	public GameObject skipLevelPanel;
	public GameObject skipLevelTextObj;

	public GameObject soundOnObject;
	public GameObject soundOffObject;
	private bool soundOn = true;

	public GameObject rewardedAdsContainerObject;

	/// <summary>
	/// Static and public, so it can be set without an instance; Start sets it so the first
	/// replaceUI writes the level text, and replaceUI clears it after writing.
	/// </summary>
	public static bool requireUIUpdate = true;

	/// <summary>
	/// 0 means no timed popup; otherwise Update fades the popup once more than two seconds have
	/// passed since this time.
	/// </summary>
	private float createPopupStartTime = 0;

	void Start () {
		requireUIUpdate = true;

		Utils.updateLanguage ();

		ReplaceUIext ();
		
		// Hides the skip panel once the saved max level has reached the game's max level.
		if (Utils.getMaxGameLevel () <= PlayGamesUtil.Instance.gameSaveEntity.maxLevel) {
			skipLevelPanel.SetActive (false);
		}

		replaceUI ();

		if (chooseLevelGrandParentPanel != null) {
			chooseLevelGrandParentPanel.SetActive (false);
		}

		Utils.HideUIPopupLevel (popupBackgroundObj, popupTextObj);

		if (soundOnObject != null && soundOffObject != null) {
			soundOn = Utils.isSoundEnabled();
			handleSound();
		}

		if (Utils.isLastLevelWon () && Levels.wheelLevels.Count == PlayGamesUtil.Instance.gameSaveEntity.currentLevel) {
			Utils.CreateUIPopupLabel (Utils.getTranslation ("MAXLVLWONDESCPOPUP"), popupBackgroundObj, popupTextObj, true);
			createPopupStartTime = Time.time;
		}
		if (Utils.isLastLevelDeservedCoin()) {
			IAPUtils.Instance.give3Coin ();
			// Levels that are multiples of FREE_SLOW_BONUS_LEVEL_INTERVAL also give one wheel
			// bonus; with an interval of 5, level 10 qualifies.
			if(PlayGamesUtil.Instance.gameSaveEntity.currentLevel%GlobalConstants.FREE_SLOW_BONUS_LEVEL_INTERVAL==0){
				IAPUtils.Instance.give1WheelBonus();
				Utils.CreateUIPopupLabel (Utils.getTranslation ("DESERVESLOWPOPUP"), popupBackgroundObj, popupTextObj, true);
				createPopupStartTime = Time.time;
			}else if(!Utils.getDeserveCoinPopupDisplayed()){
				Utils.CreateUIPopupLabel (Utils.getTranslation ("DESERVECOINPOPUP"), popupBackgroundObj, popupTextObj, true);
				Utils.setDeserveCoinPopupDisplayed();
			}
			// Resetting the time and calling replaceUI again makes the bonus displays animate
			// right away, with the new totals.
			bonusImageReplaceTime = 0;//replace for animation
			replaceUI();
		} 
		// Shown only when the fail count equals the interval exactly, after which the count is
		// reset to 0.
		if (!Utils.isLastLevelWon () && Utils.getFailCount () == GlobalConstants.DISPLAY_FAIL_POPUP_COUNT_INTERVAL) {
			Utils.CreateUIPopupLabel (Utils.getTranslation ("USEBONUSONFAIL"), popupBackgroundObj, popupTextObj, true);
			createPopupStartTime = Time.time;
			Utils.setFailCount(0);
		}

		AdUtils.showAds ();
	}

	private void replaceUI(){
		Utils.AnimateBonusObjectDisplays (bonusCoinImage, bonusWheelImage, bonusCoinTextObj, ref bonusImageReplaceTime);

		if (requireUIUpdate) {
			tk2dTextMesh currentLevelTextLabelObjTextMesh = currentLevelTextLabelObj.GetComponent<tk2dTextMesh>();
			tk2dTextMesh currentLevelTextValueObjTextMesh = currentLevelTextValueObj.GetComponent<tk2dTextMesh>();
			tk2dCameraAnchor currentLevelTextParentObjTk2dCameraAnchor = currentLevelTextParentObj.GetComponent<tk2dCameraAnchor>();

			currentLevelTextLabelObjTextMesh.text = Utils.getTranslation("LEVEL");
			currentLevelTextValueObjTextMesh.text = PlayGamesUtil.Instance.gameSaveEntity.currentLevel.ToString();

			int textOffset = 0;
			// Shifts the label's anchor right for short level numbers: 7 gets 100 pixels, 42 gets
			// 50, and 123 gets 0. The anchor's y stays as it is.
			if(currentLevelTextValueObjTextMesh.text.Length <= 1){
				textOffset = 100;
			}else if (currentLevelTextValueObjTextMesh.text.Length <= 2){
				textOffset = 50;
			}

			currentLevelTextParentObjTk2dCameraAnchor.AnchorOffsetPixels = new Vector2(textOffset, currentLevelTextParentObjTk2dCameraAnchor.AnchorOffsetPixels.y);

			// Ad readiness is checked only during a refresh, so the button stays as it is until
			// requireUIUpdate is set again.
			if (rewardedAdsContainerObject != null && AdUtils.isAdsReady()) {
				rewardedAdsContainerObject.SetActive(true);
			} else if(rewardedAdsContainerObject != null){
				rewardedAdsContainerObject.SetActive(false);
			}

			requireUIUpdate = false;
		}
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}

		if (popupBackgroundObj != null && popupTextObj != null && createPopupStartTime != 0 && createPopupStartTime + 2 < Time.time) {
			Utils.FadeOutPopupInTime(popupBackgroundObj, popupTextObj);
			createPopupStartTime = 0;
		}

		replaceUI ();
	}

	private void ReplaceUIext() {
		if (chooseLevelGrandParentPanel != null) {
			// Puts the saved max level into the {0} placeholder, e.g. "up to {0}" becomes "up to
			// 12".
			chooseLevelPanelLevelInputPlaceHolderText.GetComponent<tk2dTextMesh>().text = Utils.getTranslation ("CHOOSELEVELPLACEHOLDER").Replace("{0}", PlayGamesUtil.Instance.gameSaveEntity.maxLevel+"");
		}
	}

	public void OnShopClick() {
		Utils.playSound (SoundUtils.clickSound);
		Application.LoadLevel("Whell2DBlueShop");
	}

	public void OnSoundClick() {
		// Toggles the flag, shows the matching icon, stores the setting, and only then plays the
		// click sound.
		soundOn = !soundOn;
		handleSound ();
		Utils.setSoundOnOffStatus (soundOn);

		Utils.playSound (SoundUtils.clickSound);
	}

	public void OnAdsClick() {
		AdUtils.showAdsRewarded(this);
	}

	public void OnPlayClick() {
		Utils.playSound (SoundUtils.clickSound);
		Application.LoadLevel("Whell2DBlue");
	}
	
	public void OnLeaderBoardClick() {
		Utils.playSound (SoundUtils.clickSound);
		PlayGamesUtil.Instance.ShowLeaderboardUI();
	}
	
	public void OnRateClick() {
		Utils.playSound (SoundUtils.clickSound);
		Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.wheelgame");
	}

	public void OnChooseLevelClick() {
		Utils.playSound (SoundUtils.clickSound);
		if (chooseLevelGrandParentPanel != null) {
			chooseLevelGrandParentPanel.SetActive (true);
		}
	}

	public void OnSkipLevelClick() {
		Utils.playSound (SoundUtils.clickSound);
		// Below the game's max level, a skip goes through the purchase path. Otherwise, if a level
		// after the saved max exists, currentLevel is incremented, saved, and the game scene is
		// loaded.
		if (PlayGamesUtil.Instance.gameSaveEntity.maxLevel < Utils.getMaxGameLevel ()) {
			IAPUtils.Instance.buySkipLevel();
		} else if (Levels.wheelLevels.ContainsKey (PlayGamesUtil.Instance.gameSaveEntity.maxLevel + 1)) {
			PlayGamesUtil.Instance.gameSaveEntity.currentLevel ++;
			PlayGamesUtil.Instance.SaveToBothResources();
			Application.LoadLevel("Whell2DBlue");
		}
	}

	public void OnChooseLevelPanelCancelClick() {
		Utils.playSound (SoundUtils.clickSound);
		chooseLevelGrandParentPanel.SetActive (false);
		Utils.HideUIPopupLevel(popupBackgroundObj, popupTextObj);
	}
	
	public void OnChooseLevelPanelPlayClick() {
		Utils.playSound (SoundUtils.clickSound);
		if (!Utils.isEmptyOrNull(chooseLevelPanelcurrentLevelValueInputText.GetComponent<tk2dTextMesh>().text)){
			int levelSelected = 0;
			// TryParse leaves 0 for non-numeric text, which the check below rejects. With a saved
			// max of 12, 15 is rejected, while 8 becomes the current level and starts play.
			int.TryParse(chooseLevelPanelcurrentLevelValueInputText.GetComponent<tk2dTextMesh>().text, out levelSelected); 
			if (PlayGamesUtil.Instance.gameSaveEntity.maxLevel < levelSelected || levelSelected <= 0) {
				CreateInvalidLevelPopup();
			} else {
				PlayGamesUtil.Instance.gameSaveEntity.currentLevel = levelSelected;
				PlayGamesUtil.Instance.SaveToBothResources(false);
				OnPlayClick();
			}
		}
	}

	private void handleSound(){
		if (soundOnObject == null || soundOffObject == null) {
			return;
		}

		// Keeps exactly one of the two sound icons active.
		if (soundOn) {
			soundOnObject.SetActive(true);
			soundOffObject.SetActive(false);
		}
		else {
			soundOnObject.SetActive(false);
			soundOffObject.SetActive(true);
		}
	}

	private void CreateInvalidLevelPopup() {
		createPopupStartTime = Time.time;
		Utils.CreateUIPopupLabel (Utils.getTranslation ("INVALIDLEVELDESC"), popupBackgroundObj, popupTextObj, true);
	}

	/// <summary>
	/// Public, and it starts the popup timer so Update fades the message after two seconds.
	/// </summary>
	public void CreateBonusWonPopup() {
		createPopupStartTime = Time.time;
		Utils.CreateUIPopupLabel (Utils.getTranslation ("BONUSWON"), popupBackgroundObj, popupTextObj, true);
	}
}
