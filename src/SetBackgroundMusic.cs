/*
 * Picks and starts background music when the game-start event first fires after enabling, then
 * unsubscribes.
 */
using Manager;
using UnityEngine;

public class SetBackgroundMusic : MonoBehaviour {
	private CustomClip bgClip;
	
	int index = 0;
	// Use this for initialization
	void OnEnable () {
		GameStateController.Instance.OnGameStarting += GameStarted;
	}

	void OnDisable () {
		if (GameStateController.Instance != null) {
			GameStateController.Instance.OnGameStarting -= GameStarted;
		}
	}
	
	void GameStarted() {
		if (LevelManager.Instance.ActualLevel.levelNumber > 0) {
			// Positive level numbers take the level number modulo the track count; for example,
			// level 7 with 3 tracks gives 7 - 2*3 = 1. Other levels use their stored music index.
			index = LevelManager.Instance.ActualLevel.levelNumber - (LevelManager.Instance.ActualLevel.levelNumber /AudioConfigDatabase.Instance.bgMusics.Length) *AudioConfigDatabase.Instance.bgMusics.Length;
		} else {
			index = LevelManager.Instance.ActualLevel.music;
		}

		// Clamps an out-of-range stored index to the last track.
		if (index > AudioConfigDatabase.Instance.bgMusics.Length-1) {
			index = AudioConfigDatabase.Instance.bgMusics.Length-1;
		}

		bgClip = AudioConfigDatabase.Instance.bgMusics[index].CloneToCustomClip();
		
		if (SoundManager.Instance.GetAudiosource("BackgroundMusic") != null) {
			SoundManager.Instance.FadeLoopTo(bgClip, "BackgroundMusic",1);
		} else {
			AudioPeer.Instance.SetAudioSource(SoundManager.Instance.LoopUntilStopped(bgClip,"BackgroundMusic"));
		}
		
		GameStateController.Instance.OnGameStarting -= GameStarted;
	}
}
