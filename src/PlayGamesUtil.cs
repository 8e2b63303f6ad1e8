using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Holds the one saved progress and keeps it on disk and in the Play Games cloud save; also opens
/// the leaderboard.
/// </summary>
public class PlayGamesUtil {

	private const string CLOUD_SAVE_NAME = "bcSaveGame";

	private static PlayGamesUtil instance;

	public GameSaveEntity gameSaveEntity = new GameSaveEntity();

	private bool signedIn = false;
	// set when a save reached the disk only, paid by SaveToBothResourcesIfPersistNeeded
	private bool persistNeeded = false;

	private PlayGamesUtil() {
	}

	public static PlayGamesUtil Instance {
		get {
			if (instance == null) {
				// Instance is set before the load: loading pushes the balances into the store, whose
				// balance event saves back through Instance.
				instance = new PlayGamesUtil();
				instance.gameSaveEntity.loadFromDisk();
				PlayGamesPlatform.Activate();
				PlayGamesPlatform.Instance.Authenticate(instance.onAuthenticated);
			}
			return instance;
		}
	}

	/// <summary>
	/// Sign-in callback: once signed in, a cloud save, if there is one, fills the progress.
	/// </summary>
	public void onAuthenticated(bool success) {
		signedIn = success;
		if (signedIn) {
			byte[] cloudData = PlayGamesPlatform.Instance.ReadSavedGame(CLOUD_SAVE_NAME);
			if (cloudData != null) {
				gameSaveEntity.FillFromBytes(cloudData);
			}
		}
	}

	public void SaveToBothResources() {
		SaveToBothResources(true);
	}

	/// <summary>
	/// Always saves to disk; the cloud save is written now when persistNetwork is set, otherwise it
	/// is owed until SaveToBothResourcesIfPersistNeeded.
	/// </summary>
	public void SaveToBothResources(bool persistNetwork) {
		gameSaveEntity.saveToDisk();
		if (!persistNetwork) {
			persistNeeded = true;
		} else if (signedIn) {
			PlayGamesPlatform.Instance.CommitSavedGame(CLOUD_SAVE_NAME, gameSaveEntity.ToBytes());
			persistNeeded = false;
		}
	}

	public void SaveToBothResourcesIfPersistNeeded() {
		if (persistNeeded) {
			SaveToBothResources(true);
		}
	}

	public void ShowLeaderboardUI() {
		PlayGamesPlatform.Instance.ShowLeaderboardUI(GlobalConstants.LEADERBOARD_ID);
	}
}
