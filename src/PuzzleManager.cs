/*
 * Runs one shape-matching puzzle level. ActualObjects holds the pieces, activated one at a time by
 * NextObject. DarkObjects holds their slots, found through the piece's WhiteObject tag minus one.
 * After the last piece on a level not yet completed, DelayedLoad marks the level done under
 * "Level" + LevelNumber, plays fireworks and text, and asks GameManager for the next level.
 * HelpAnim demonstrates one move by gliding a random piece toward its slot under a pointer, with
 * every piece collider disabled meanwhile. The static flags isGameFinish and isDisableHelp are
 * also read by ShareManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PuzzleManager : MonoBehaviour {

	/// <summary>
	/// Indexed by WhiteObject tag - 1, so a piece with tag 1 belongs to DarkObjects[0].
	/// </summary>
	[SerializeField] public GameObject[] DarkObjects;
	/// <summary>
	/// Entries can be destroyed by HideObjects, so the loops here skip null entries.
	/// </summary>
	[SerializeField] public GameObject[] ActualObjects;
	[SerializeField] public GameObject[] fireWorks;
	[SerializeField] public GameObject[] awesomeTxt;
	[SerializeField] GameObject helpPointer;
	[SerializeField] GameObject share;
	[SerializeField] GameObject Next;
	[SerializeField] GameObject helpObjectA;
	[SerializeField] GameObject helpObjectB;
	[SerializeField] GameObject DarkWindow;
	[SerializeField] AudioClip fireClip;

	/// <summary>
	/// Loaded from PlayerPrefs in Awake and cleared by OnReset. While true, finishing the level
	/// does not run DelayedLoad.
	/// </summary>
	bool isAlreadyCompleted;
	bool isHelpAnim = false;
	bool isHelpReady = false;
	/// <summary>
	/// Reset in Start and set near the end of DelayedLoad. ShareManager.SoundOn leaves the camera
	/// audio muted while it is true.
	/// </summary>
	public static bool isGameFinish = false;

	int currentTag = 0;
	int helpObjectIndex = 0;
	[SerializeField] List<GameObject> helpObjects;
	Vector3 targetHelpPos;
	/// <summary>
	/// True for most of DelayedLoad. OnHelp and ShareManager's video handlers do nothing while it
	/// is set.
	/// </summary>
	public static bool isDisableHelp = false;


	// Use this for initialization
	void Awake () {
		Destroy (share);
		// For example, LevelNumber 4 reads "Level4". A value of 1 means the level was finished
		// before, so the Next button shows at once.
		if (PlayerPrefs.GetInt ("Level" + GameManager.LevelNumber) == 1) {
			Next.SetActive (true);
			isAlreadyCompleted = true;
		}
		// A missing key reads 0, so the help view opens on the first run only.
		if (PlayerPrefs.GetInt("isHelped") == 0) {
			OnHelp ();
			PlayerPrefs.SetInt ("isHelped", 1);
		}
	}

	void Start(){
		gameObject.AddComponent<tk2dUICamera> ();
		isGameFinish = false;
		Application.targetFrameRate = 60;
		ResetHelpObjects ();
	}

	// Update is called once per frame
	void Update () {
		// Lerp covers 2·deltaTime of the remaining gap each frame (about 3% at 60 fps), so the
		// piece never lands exactly. HelpAnim therefore waits for the piece to cross the slot's x
		// instead.
		if (isHelpAnim) helpObjectA.transform.position = Vector3.Lerp (helpObjectA.transform.position, targetHelpPos, 2 * Time.deltaTime);
	}

	void ResetHelpObjects(){
		helpObjects.Clear ();
		foreach (GameObject obj in ActualObjects) {
			if (obj) {
				helpObjects.Add (obj);
			}
		}
	}

	/// <summary>
	/// Increments before indexing, so the first call activates ActualObjects[1].
	/// </summary>
	public void NextObject(){
		currentTag++;
		if (currentTag < ActualObjects.Length) {
			if (ActualObjects [currentTag]) {
				ActualObjects [currentTag].SetActive (true);
			}
		} else if (currentTag == ActualObjects.Length) {
			if (!isAlreadyCompleted) {
				StartCoroutine (DelayedLoad ());
			}
		}
	}

	void OnHelp(){
		if(!isDisableHelp) GameObject.Find ("_GameManager").GetComponent<GameManager> ().OpenHelpView ();
	}

	IEnumerator HelpAnim(){
		isHelpAnim = true;
		isHelpReady = true;
		ResetHelpObjects ();
		DarkWindow.SetActive (true);
		foreach (GameObject obj in ActualObjects) {
			if (obj) {
				obj.GetComponent<Collider2D> ().enabled = false;
			}
		}
		helpObjectIndex = UnityEngine.Random.Range (0, helpObjects.Count);
		helpObjectA = helpObjects [helpObjectIndex];
		helpObjectB = DarkObjects [helpObjectA.GetComponent<WhiteObject> ().tag - 1];
		// The target is 0.5 units left of the slot, so the slowing piece still passes the slot's x
		// and ends the wait.
		targetHelpPos = helpObjectB.transform.position + new Vector3 (-0.5f, 0, 0);
		helpPointer.SetActive (true);
		helpPointer.transform.parent = helpObjectA.transform;
		helpPointer.transform.localPosition = Vector3.zero;
		helpPointer.transform.localScale = Vector3.one * 0.8f;
		// Raises the piece, slot and outline in sort order. The slot returns to 1 and the outline
		// to 0 at the end.
		helpObjectA.GetComponent<SpriteRenderer> ().sortingOrder = 4;
		helpObjectB.GetComponent<DarkObject> ().Outline.GetComponent<SpriteRenderer> ().sortingOrder = 3;
		helpObjectB.GetComponent<SpriteRenderer> ().sortingOrder = 4;
		helpObjectA.GetComponent<WhiteObject> ().OnHelpDown ();
		// If the piece starts left of the slot, this loop ends at once.
		while (helpObjectA.transform.position.x > helpObjectB.transform.position.x) {
			yield return null;
		}
		isHelpAnim = false;
		yield return new WaitForSeconds (0.1f);
		helpObjectA.GetComponent<WhiteObject> ().OnHelpUp ();
		// The pointer goes back under this object so it stops following the piece.
		helpPointer.transform.parent = transform;
		helpPointer.SetActive (false);
		isHelpReady = false;
		foreach (GameObject obj in ActualObjects) {
			if (obj) {
				obj.GetComponent<Collider2D> ().enabled = true;
			}
		}
		helpObjectB.GetComponent<SpriteRenderer> ().sortingOrder = 1;
		helpObjectB.GetComponent<DarkObject> ().Outline.GetComponent<SpriteRenderer> ().sortingOrder = 0;
		DarkWindow.SetActive (false);
	}

	IEnumerator DelayedLoad(){
		PlayerPrefs.SetInt ("Level" + GameManager.LevelNumber,1);
		isDisableHelp = true;
		yield return new WaitForSeconds (2.5f);
		// The UI source always starts, but its volume is raised to 1 only when not muted.
		GameObject.Find ("UI").GetComponent<AudioSource> ().Play ();
		if (PlayerPrefs.GetInt ("isMute") == 0) {
			GameObject.Find ("UI").GetComponent<AudioSource> ().volume = 1;
			GetComponent<AudioSource> ().Play ();
		}
		// The clip is switched after the first Play, so each later Play restarts the source with
		// fireClip.
		GetComponent<AudioSource> ().clip = fireClip;
		// Fireworks fire at 2.5, 3.3 and 4.1 s. The level loads about 6.7 s after DelayedLoad
		// starts.
		fireWorks [0].SetActive (true);
		awesomeTxt [0].SetActive (true);
		if (PlayerPrefs.GetInt ("isMute") == 0) GetComponent<AudioSource> ().Play ();
		yield return new WaitForSeconds (0.8f);
		fireWorks [1].SetActive (true);
		if (PlayerPrefs.GetInt ("isMute") == 0) GetComponent<AudioSource> ().Play ();
		yield return new WaitForSeconds (0.8f);
		fireWorks [2].SetActive (true);
		awesomeTxt [1].SetActive (true);
		if (PlayerPrefs.GetInt ("isMute") == 0) GetComponent<AudioSource> ().Play ();
		yield return new WaitForSeconds (1.9f);
		Next.SetActive (false);
		isGameFinish = true;
		isDisableHelp = false;
		awesomeTxt [0].SetActive (false);
		awesomeTxt [1].SetActive (false);
		PlayerPrefs.SetInt("Level" + GameManager.LevelNumber,1);
		yield return new WaitForSeconds (0.7f);
		if (!GameManager.activeLevel) {
			GameObject.Find ("_GameManager").GetComponent<GameManager> ().LoadNext ();
		}
	}

	void OnReset(){
		foreach (GameObject obj in DarkObjects) {
			// Unlike the other loops, this one has no null check, so every DarkObjects entry must
			// exist.
			obj.GetComponent<DarkObject> ().Reset ();
		}
		PlayerPrefs.DeleteKey ("Level"+GameManager.LevelNumber);
		isAlreadyCompleted = false;
		currentTag = 0;
		if (!GameManager.activeLevel)
			GameObject.Find ("_GameManager").GetComponent<GameManager> ().OnReset ();
	}

	/// <summary>
	/// Leaves a null entry that ResetHelpObjects and the collider loops skip.
	/// </summary>
	public void HideObjects(int tag){
		Destroy (ActualObjects [tag]);
	}

	public void UnHideObjects(int tag){
	}
}
