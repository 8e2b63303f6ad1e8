using UnityEngine;

/// <summary>
/// The game's sound objects, set by the scene controllers; each is played or stopped through Utils,
/// so the sound setting is obeyed.
/// </summary>
public class SoundUtils {

	public static GameObject clickSound;
	public static GameObject throwBallSound;
	public static GameObject gameLoseSound;
	public static GameObject gameBackgroundSound;
	public static GameObject gameWinSound;

	public static void PlayThrowSound() {
		Utils.playSound(throwBallSound);
	}

	public static void PlayGameLoseSound() {
		Utils.playSound(gameLoseSound);
	}

	public static void PlayGameWinSound() {
		Utils.playSound(gameWinSound);
	}

	public static void PlayGameBackGroundSound() {
		Utils.playSound(gameBackgroundSound);
	}

	public static void StopGameBackGroundSound() {
		Utils.stopSound(gameBackgroundSound);
	}
}
