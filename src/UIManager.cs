/*
 * Runs the main menu scene. Start keeps a single click-sound object alive across scene loads and
 * loads analytics data once per process. It then fills in the localised labels, hides the level
 * panel and the popup, syncs the sound icons and sets up ads. Every frame, Update quits on Escape,
 * redraws the level label when the static requireUIReplace flag asks for it, swaps the bonus
 * display and fades the popup. Button handlers play the click sound and then load a scene, open a
 * panel or start a purchase. The play button of the choose-level panel checks the typed level
 * against the saved maxLevel before it saves it and loads the play scene.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class UIManager : MonoBehaviour {
	BannerView bannerView;
	/// <summary>
	/// Static, so any code can set it to true and make replaceGUI redraw the level label on the
	/// next frame; replaceGUI sets it back to false once it has redrawn.
	/// </summary>
	public static bool requireUIReplace = true;
	public GameObject bonusCoinImage;
	public GameObject bonusWheelImage;
	public GameObject bonusCoinTextObj;
	public GameObject chooseLevelGrandPanel;

	/// <summary>
	/// Static, so it keeps its value across scene reloads; Start requests a banner only while this
	/// is false and then sets it to true.
	/// </summary>
	private static bool bannerDisplayed = true;
	/// <summary>
	/// The Time.time of the next bonus display swap. It is passed by ref so
	/// Utils.AnimateBonusObjectDisplays can move it forward; starting at 0 makes the first Update
	/// swap at once.
	/// </summary>
	private float bonusImageReplaceTime = 0f;
	private float createPopupStartTime = 0f;
	public GameObject popupBackgroundObj;
	public GameObject popupTextObj;
	
	public GameObject soundOnObject;
	public GameObject soundOffObject;

	public GameObject currentLevelValueInputText;
	public GameObject chooseLevelTextObj;
	public GameObject currentLevelTextLabelObj;
	public GameObject currentLevelTextValueObj;
	public GameObject currentLevelTextParentObj;
	public GameObject chooseLevelPanelPlayButtonText;
	public GameObject chooseLevelPanelPlayCancelText;
	public GameObject chooseLevelPanelChooseLevelLabel;
	public GameObject chooseLevelPanelLevelInputPlaceHolderText;

	public GameObject pressClickSound;
	private bool soundOn=true;
	/// <summary>
	/// Static guard, so analytics prefs are loaded only on the first menu Start of the process and
	/// not on each return to the menu.
	/// </summary>
	public static bool networkPersisted = false;

	void Start () {
		Utils.setQualitySettings ();
		if (!networkPersisted) {
			networkPersisted = true;
			MyAnalytics.fillFromPrefsAndPersistNetworkOnLoad();
		}
		// Keeps a single persisted click-sound object: one left over from an earlier scene visit
		// is destroyed before this scene's object is made persistent, so repeat visits do not pile
		// up copies.
		if (SoundUtils.clickSound != null && SoundUtils.clickSound != pressClickSound) {
			DestroyImmediate(SoundUtils.clickSound);
		}
		DontDestroyOnLoad (pressClickSound);
		SoundUtils.clickSound = pressClickSound;
		// Forces replaceGUI below to redraw the level label, since the saved current level may
		// have changed in another scene.
		requireUIReplace = true;
		Utils.updateLanguage ();
		ReplaceUIext();
		replaceGUI ();
		if (chooseLevelGrandPanel != null) {
			chooseLevelGrandPanel.SetActive(false);
		}
		Utils.HideUIPopupLevel (popupBackgroundObj, popupTextObj);
		if (soundOnObject != null && soundOffObject != null) {
			soundOn = Utils.isSoundEnabled();
			handleSound ();
		}
		if (!bannerDisplayed) {
			RequestBannerAds();
			bannerDisplayed= true;
		}
		AdUtils.initalizeAds ();
	}
	
	/// <summary>
	/// Creates a bottom smart banner and loads it; HandleAdLoaded shows it once the load event
	/// fires.
	/// </summary>
	public void RequestBannerAds()
	{
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/NNNNNNNNNN";
		
		// Create a smart banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());
		// Listen to events the banner may raise.
		bannerView.AdLoaded += this.HandleAdLoaded;
	}
	private AdRequest createAdRequest()																																																																																																																																																{
		return new AdRequest.Builder()
			.Build();
	}

	public void HandleAdLoaded(object sender, EventArgs args)
	{
		bannerView.Show ();
	}
	void Update(){

		if (Input.GetKeyDown(KeyCode.Escape))
		Application.Quit(); 
		
		replaceGUI ();
		Utils.AnimateBonusObjectDisplays (bonusCoinImage, bonusWheelImage, bonusCoinTextObj, ref bonusImageReplaceTime);
		if (popupBackgroundObj != null && popupTextObj != null) {
			Utils.FadeOutPopupInTime(popupBackgroundObj, popupTextObj);
		}
		createPopupStartTime = -1;
	}

	void CreateInvalidLevelPopup() {
		createPopupStartTime = Time.time;
		Utils.CreateUIPopupLabel (Utils.getTranslation("INVALIDLEVELDESC"), popupBackgroundObj, popupTextObj, true);
	}
	
	public void OnShopClick (){
		Utils.playSound (SoundUtils.clickSound);
		Application.LoadLevel ("Whell2DBlueShop");
	}

	/// <summary>
	/// Flips the state, then updates the icons and persists the setting before playing the click.
	/// Because playSound reads the persisted setting, switching sound off is silent and switching
	/// it on plays the click.
	/// </summary>
	public void OnSoundClick (){
		soundOn = !soundOn;
		handleSound ();
		Utils.setSoundOnOffStatus (soundOn);
		Utils.playSound (SoundUtils.clickSound);
	}
	public void OnPlayClick (){
		Utils.playSound (SoundUtils.clickSound);
		Application.LoadLevel ("Whell2DBlue");
	}
	public void OnLeaderBoardClick (){
		Utils.playSound (SoundUtils.clickSound);
		PlayGamesUtil.Instance.ShowLeaderboardUI();
	}
	public void OnRateClick (){
		Utils.playSound (SoundUtils.clickSound);
		Application.OpenURL ("http://play.google.com/store/apps/details?id=com.altato.bcgame");
	}
	public void OnChooseLevelClick (){
		Utils.playSound (SoundUtils.clickSound);
		if (chooseLevelGrandPanel != null) {
			chooseLevelGrandPanel.SetActive (true);
		}
	}

	public void OnSkipLevelClick (){
		Utils.playSound (SoundUtils.clickSound);
		// The purchase is offered only while the saved maxLevel is below the number of levels; for
		// example, with 50 levels and maxLevel 50, the tap only plays the click.
		if (PlayGamesUtil.Instance.gameSaveEntity.maxLevel < Utils.getMaxGameLevel()) {
			IAPUtils.Instance.buySkipLevel();
		}
	}
	
	public void OnChooseLevelPanelCancelClick (){
		Utils.playSound (SoundUtils.clickSound);
		chooseLevelGrandPanel.SetActive (false);
		Utils.HideUIPopupLevel (popupBackgroundObj, popupTextObj);
	}

	public void OnChooseLevelPanelPlayClick (){
		Utils.playSound (SoundUtils.clickSound);
		// Blank or whitespace-only input is ignored entirely, and no popup is shown.
		if (!Utils.isEmptyOrNull(currentLevelValueInputText.GetComponent<tk2dTextMesh>().text)) {
			int level = 0;
			// TryParse leaves level at 0 on non-numeric text, so input such as "abc" falls into
			// the level <= 0 branch and shows the invalid popup.
			Int32.TryParse(currentLevelValueInputText.GetComponent<tk2dTextMesh>().text, out level);
			// The accepted range is 1 to maxLevel. For example, with maxLevel 7, input 8 shows the
			// popup, while input 3 saves currentLevel 3 and loads the play scene.
			if (PlayGamesUtil.Instance.gameSaveEntity.maxLevel < level || level <= 0) {
				CreateInvalidLevelPopup();
			} else {
				PlayGamesUtil.Instance.gameSaveEntity.currentLevel = level;
				PlayGamesUtil.Instance.SaveToBothResources(false);
				OnPlayClick ();
			}
		}
	}
	
	void handleSound (){
		if (soundOnObject == null || soundOffObject == null) {
			return;
		}
		if (soundOn) {
			soundOnObject.SetActive (true);
			soundOffObject.SetActive (false);
		} else {
			soundOnObject.SetActive (false);
			soundOffObject.SetActive (true);
		}
	}

	/// <summary>
	/// Puts the saved maxLevel into the "{0}" token of the translated placeholder text.
	/// </summary>
	void ReplaceUIext() {
		chooseLevelPanelLevelInputPlaceHolderText.GetComponent<tk2dTextMesh> ().text = Utils.getTranslation ("CHOOSELEVELPLACEHOLDER").Replace ("{0}", PlayGamesUtil.Instance.gameSaveEntity.maxLevel + "");
	}

	void replaceGUI () {
		if (requireUIReplace) {
			tk2dTextMesh currentLevelTextLabelObjTextMesh = this.currentLevelTextLabelObj.GetComponent<tk2dTextMesh>();
			tk2dTextMesh currentLevelTextValueObjTextMesh = this.currentLevelTextValueObj.GetComponent<tk2dTextMesh>();
			tk2dCameraAnchor currentLevelTextParentObjTk2dCameraAnchor = this.currentLevelTextParentObj.GetComponent<tk2dCameraAnchor>();
			currentLevelTextLabelObjTextMesh.text = Utils.getTranslation ("LEVEL");
			currentLevelTextValueObjTextMesh.text = PlayGamesUtil.Instance.gameSaveEntity.currentLevel+"";
			// Shifts the anchor's x offset by digit count while y stays as it is: level 7 gives
			// 100 px, level 42 gives 50 px and level 120 gives 0.
			int textOffset = 0;
			if (currentLevelTextValueObjTextMesh.text.Length <= 1) {
				textOffset = 100;
			} else if (currentLevelTextValueObjTextMesh.text.Length <= 2) {
				textOffset = 50;
			}
			currentLevelTextParentObjTk2dCameraAnchor.AnchorOffsetPixels  = new Vector2(textOffset, currentLevelTextParentObjTk2dCameraAnchor.AnchorOffsetPixels.y);
			requireUIReplace = false;
		}
	}
	
	/// <summary>
	/// Only the pause event does anything: the save and analytics data are written out, and
	/// resuming does nothing here.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			PlayGamesUtil.Instance.SaveToBothResourcesIfPersistNeeded();
			MyAnalytics.persistToPrefs();
        }
    }
}
