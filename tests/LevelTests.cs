/*
 * Drives the puzzle level loaded as scene 2 through typed host commands and checks the objects,
 * sounds, stored preferences and loaded scene that result. Level starts a fresh host and stores
 * isHelped before loading, so the hint either runs (0) or is skipped (1). It then returns the
 * captured console output. The small helpers read an object's activity in the hierarchy, its
 * sprite name or its audio source by name. Finish drags the three pieces onto their matching
 * silhouettes in order, because each piece only appears once the one before it is placed.
 */
using UnityEngine;
using Xunit;

public class LevelTests {
	static System.IO.StringWriter Level (int helped = 1) {
		var output = Play.Start ();
		PlayerPrefs.SetInt ("isHelped", helped);
		Play.Do ("load 2");
		return output;
	}

	static bool Active (string name) => Play.Get (name).activeInHierarchy;
	static string Sprite (string name) => Play.Get (name).GetComponent<SpriteRenderer> ().sprite.name;
	static AudioSource Audio (string name) => Play.Get (name).GetComponent<AudioSource> ();
	static void Finish () => Play.Do ("drag Piece1 Dark1", "drag Piece2 Dark2", "drag Piece3 Dark3");

	[Fact]
	public void PlacedPiecesCelebrateSaveAndLoadTheNextLevel () {
		Level ();
		Assert.False (Active ("Piece2"));
		Play.Do ("drag Piece1 Dark2");
		// A drop on the wrong silhouette leaves Piece1 at (2.40, 3.60, 0.00) and Dark2 still
		// showing Shadow2.
		Assert.Equal ("(2.40, 3.60, 0.00) Shadow2", $"{Play.Get ("Piece1").transform.position} {Sprite ("Dark2")}");
		Play.Do ("drag Piece1 Dark1");
		// A correct drop gives the silhouette the piece's sprite, hides its outline and reveals
		// the next piece.
		Assert.True (Sprite ("Dark1") == "Piece1" && !Active ("Outline1") && Active ("Piece2"));
		Play.Do ("drag Piece2 Dark2", "drag Piece3 Dark3", "wait 3");
		Assert.True (Active ("Firework1") && Active ("Awesome1") && Audio ("Puzzle").isPlaying && Audio ("UI").isPlaying);
		// Completion is stored under the key Level2 with the value 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("Level2"));
		Play.Do ("wait 4");
		// About seven seconds after the last piece, scene 3 is loaded.
		Assert.Equal (3, Application.loadedLevel);
	}

	[Fact]
	public void FinishedLevelShowsNextAtOnceWithoutCelebration () {
		Play.Start ();
		PlayerPrefs.SetInt ("Level2", 1);
		PlayerPrefs.SetInt ("isHelped", 1);
		Play.Do ("load 2");
		// If Level2 is already stored as done, Next shows on load, and finishing again neither
		// celebrates nor moves on, even after eight seconds.
		Assert.True (Active ("Next"));
		Finish ();
		Play.Do ("wait 8");
		Assert.True (Application.loadedLevel == 2 && !Active ("Firework1"));
	}

	[Fact]
	public void HintMovesAPieceOnTheFirstLevelAndFromTheHelpButton () {
		var output = Level (0);
		// The hint's Pointer sits under a piece, so its parent is the piece that the hint moves.
		var piece = Play.Get ("Pointer").transform.parent;
		Assert.True (Active ("DarkWindow") && piece.GetComponent<WhiteObject> ());
		Play.Do ("drag Piece1 Dark1", "wait 0.5");
		// Drags are refused while the hint plays, and the host logs the refusal.
		Assert.Contains ("can't drag Piece1", output.ToString ());
		Assert.True (piece.position.x < 2);
		Play.Do ("wait 2");
		Assert.False (Active ("DarkWindow"));
		// Once the hint ends, the piece's collider is enabled again, so dragging works.
		Assert.True (Play.Get ("Piece1").GetComponent<Collider2D> ().enabled);
		Play.Do ("click OpenHelp");
		Assert.True (Active ("DarkWindow"));
	}

	[Fact]
	public void ResetGivesBackTheSilhouettesAndReloads () {
		Level ();
		PlayerPrefs.SetInt ("Level2", 1);
		var dark = Play.Get ("Dark1");
		Play.Do ("drag Piece1 Dark1", "click Reset");
		// The object is captured before the reset: the reset puts back Shadow1 and shows the
		// outline child again.
		Assert.True (dark.GetComponent<SpriteRenderer> ().sprite.name == "Shadow1" && dark.transform.GetChild (0).gameObject.activeSelf);
		Assert.Equal (0, PlayerPrefs.GetInt ("Level2"));
		// The reload destroys the old silhouette, so Unity's null check on dark is false.
		Assert.True (Application.loadedLevel == 2 && Active ("Piece1") && !dark);
		// A level that stays loaded celebrates and stores its completion again after a reset.
		PlayerPrefs.SetInt ("Level2", 1);
		// activeLevel is a static that Play.Start clears, so it only holds for this part of the
		// test.
		GameManager.activeLevel = true;
		Play.Do ("load 2", "click Reset");
		Finish ();
		Play.Do ("wait 7");
		Assert.True (PlayerPrefs.GetInt ("Level2") == 1 && Active ("Firework1") && Application.loadedLevel == 2);
	}

	[Fact]
	public void PiecesUnderAScaledParentShrink () {
		Level ();
		Play.Do ("wait 0.2");
		var piece = Play.Get ("Piece1").GetComponent<WhiteObject> ();
		// DownScale is 0.8 of the start scale: 0.9 × 0.8 = 0.72 and 1 × 0.8 = 0.8.
		Assert.Equal ("(0.90, 1.00, 1.00) (0.72, 0.80, 0.80)", $"{piece.transform.localScale} {piece.DownScale}");
		// The scales are compared as rounded strings, so tiny float differences do not matter.
		Assert.Equal (piece.transform.localScale.ToString (), piece.startScale.ToString ());
	}

	[Fact]
	public void SoundSwitchesOffAndOnAndIsKept () {
		Level ();
		Play.Do ("click SoundOn");
		Assert.True (Active ("SoundOff") && Audio ("Main Camera").volume == 0 && Audio ("UI").volume == 0 && Audio ("Panel").volume == 0);
		// Muting survives a reload, and while muted the finish plays no Puzzle sound.
		Play.Do ("load 2");
		Assert.True (Active ("SoundOff") && Audio ("Main Camera").volume == 0);
		Finish ();
		Play.Do ("wait 3");
		Assert.False (Audio ("Puzzle").isPlaying);
		Play.Do ("load 2", "click SoundOff", "wait 2.5");
		// Unmuting sets the volume back to 1, and after 2.5 s the Panel sound plays. isMute is
		// stored as 0.
		Assert.True (Active ("SoundOn") && Audio ("UI").volume == 1 && Audio ("Panel").isPlaying);
		Assert.Equal (0, PlayerPrefs.GetInt ("isMute"));
	}

	[Fact]
	public void VideosOpenOnAndroidButNotDuringTheCelebration () {
		var output = Level ();
		Play.Do ("click OnYouTubeTw");
		// On Android the click writes a native call with the current activity and the video id.
		Assert.Contains ("Android: com.selmerio.selmerioPuzzle.ToastHelper.Openyoutube(com.unity3d.player.UnityPlayer.currentActivity, 6VjmKnFlJm0)", output.ToString ());
		Finish ();
		Play.Do ("click OnYouTubeHumpty");
		// During the celebration the other video's id never reaches the output.
		Assert.DoesNotContain ("AIIj0mBX1jU", output.ToString ());
	}

	[Fact]
	public void VideosOnIPhoneWaitForTheAgeCheck () {
		var output = Play.Start (RuntimePlatform.IPhonePlayer);
		PlayerPrefs.SetInt ("isHelped", 1);
		// On iPhone a video click spawns the age check prefab, and VerifyClose dismisses it
		// without opening anything.
		Play.Do ("load 2", "click OnYouTubeOld", "wait 0.1", "click VerifyClose");
		Assert.False (Active ("AgeVerify(Clone)"));
		// A birth year of 1980 passes the check, and the clone closes with no exception logged.
		Play.Do ("click OnYouTubeTw", "send AgeVerify(Clone) Verify 1980", "wait 0.1");
		Assert.False (Active ("AgeVerify(Clone)"));
		Assert.DoesNotContain ("Exception", output.ToString ());
	}

	[Fact]
	public void HomeNextAndBackLoadTheirScenes () {
		Level ();
		// next, back and home load scenes 3, 2 and 1.
		Play.Do ("click next");
		Assert.Equal (3, Application.loadedLevel);
		Play.Do ("click back");
		Assert.Equal (2, Application.loadedLevel);
		Play.Do ("click home");
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void ZoomIsPutBackAndTheWindowClosesWithSound () {
		var output = Level ();
		// Normalize puts Zoom back at the origin with unit scale and logs Normalized.
		Play.Do ("click SoundOn", "click Normalize", "click WindowClose");
		Assert.Equal ("(0.00, 0.00, 0.00) (1.00, 1.00, 1.00)", $"{Play.Get ("Zoom").transform.position} {Play.Get ("Zoom").transform.localScale}");
		Assert.Contains ("Normalized", output.ToString ());
		// SoundOn was clicked first, yet once the window closes SoundOn shows again and UI volume
		// is back at 1.
		Assert.True (!Active ("Window") && Active ("SoundOn") && Audio ("UI").volume == 1);
	}
}
