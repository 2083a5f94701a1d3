using UnityEngine;

/// <summary>
/// Sits on _GameManager in each level scene: keeps the level number and loads the next, the previous, the menu
/// or the same level again.
/// </summary>
public class GameManager : MonoBehaviour {

	public static int LevelNumber;
	public static bool activeLevel;
	public static bool isVerified;
	public static bool isPanelReady;
	public static AssetBundle LoadedAsset;

	void Awake () {
		LevelNumber = Application.loadedLevel;
		// MessageSender reads it in the menu to find the button of the level just played.
		PlayerPrefs.SetInt ("LoadedLevel", LevelNumber);
	}

	public void OpenHelpView () {
		GameObject.Find ("Puzzle").SendMessage ("HelpAnim");
	}

	public void LoadNext () {
		Application.LoadLevel (LevelNumber + 1);
	}

	public void LoadPrev () {
		Application.LoadLevel (LevelNumber - 1);
	}

	public void gameBack () {
		Application.LoadLevel (1);
	}

	public void OnReset () {
		Application.LoadLevel (LevelNumber);
	}
}
