/*
 * The in-level menu panel. It handles sound toggling, navigation forwarded to GameManager, a help
 * view, and video buttons. On iPhone, the video buttons show an age-verification prefab and wait
 * for GameManager.isVerified before calling a native web-view function. On Android, they open the
 * video through a Java helper class. The mute state is kept in the PlayerPrefs key isMute and
 * applied to the main camera's, this object's and the "UI" object's AudioSources.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class ShareManager : MonoBehaviour {
	#region DLLImport
	/// <summary>
	/// "__Internal" binds to functions linked statically into the iOS player.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void ShareInstagram(string ImagePath);

	[DllImport("__Internal")]
	public static extern void OpenWebview1(string URL);

	[DllImport("__Internal")]
	public static extern void OpenWebview2(string URL);
	#endregion
	[SerializeField] GameObject zoom;
	[SerializeField] GameObject soundOn;
	[SerializeField] GameObject soundOff;
	/// <summary>
	/// Replaced in Start by a fresh instance of the AgeVerify resource, kept hidden under this
	/// panel.
	/// </summary>
	[SerializeField] GameObject verifyObject;
	[SerializeField] GameObject collWin;
	[SerializeField] AudioClip gameBGM;
	bool isFinish;
	string TexturePath;
	string shareType;
	// Use this for initialization
	void Start () {
		GetComponent<AudioSource>().volume = 0.4f;
		verifyObject = Instantiate(Resources.Load("AgeVerify")) as GameObject;
		verifyObject.SetActive(false);
		verifyObject.transform.parent = transform;
		verifyObject.transform.localScale = new Vector3(5,5,1);
		verifyObject.transform.localPosition = new Vector3(-4.3f,4.8f,-3);
	    GameManager.isPanelReady = false;
	}

	/// <summary>
	/// Reapplies the saved mute state each time the panel is enabled. A missing key reads 0 and
	/// takes the SoundOn path.
	/// </summary>
	void OnEnable(){
		GetComponent<AudioSource>().volume = 0.4f;
		if (PlayerPrefs.GetInt ("isMute") == 1) {
			SoundOff ();
		} else {
			SoundOn ();
		}
	}

	// Update is called once per frame
	void Update () {
		// Restarts only the gameBGM clip, and only when unmuted, so the background music loops.
		if (!GetComponent<AudioSource> ().isPlaying && GetComponent<AudioSource> ().clip == gameBGM && PlayerPrefs.GetInt("isMute")==0)
			GetComponent<AudioSource> ().Play ();
	}

	/// <summary>
	/// Each video handler is ignored while the level-completion sequence has disabled help.
	/// </summary>
	void OnYouTubeTw(){
		if(!PuzzleManager.isDisableHelp) StartCoroutine(CheckYouTubeTw());
	}

	void OnYouTubeOld(){
		if(!PuzzleManager.isDisableHelp) StartCoroutine(CheckYouTubeOld());
	}
	void OnYouTubeChubby(){
		if(!PuzzleManager.isDisableHelp) StartCoroutine(CheckYouTubeChubby());
	}

	void OnYouTubeHeyDiddle(){
		if(!PuzzleManager.isDisableHelp) StartCoroutine(CheckYouTubeHeyDiddle());
	}

	void OnYouTubeHickoryDickory(){
		if(!PuzzleManager.isDisableHelp) StartCoroutine(CheckYouTubeHickoryDickory());
	}

	void OnYouTubeHumpty(){
		if(!PuzzleManager.isDisableHelp) StartCoroutine(CheckYouTubeHumpty());
	}

	/// <summary>
	/// On iPhone this shows the verify panel and polls every frame until GameManager.isVerified
	/// becomes true. On Android it opens the video directly. On other platforms it does nothing.
	/// </summary>
	IEnumerator CheckYouTubeTw(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameManager.isVerified = false;
			verifyObject.SetActive (true);
			while (!GameManager.isVerified)
				yield return null;
			ShareManager.OpenWebview1 ("6VjmKnFlJm0");
		} else if (Application.platform == RuntimePlatform.Android) {
			OnYoutube ("6VjmKnFlJm0");
		}
	}

	IEnumerator CheckYouTubeOld(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameManager.isVerified = false;
			verifyObject.SetActive (true);
			while (!GameManager.isVerified)
				yield return null;
			// Unlike the other handlers, this one calls OpenWebview2.
			ShareManager.OpenWebview2 ("9EQjDEpzSU8");
		} else if (Application.platform == RuntimePlatform.Android) {
			OnYoutube ("9EQjDEpzSU8");
		}
	}

	IEnumerator CheckYouTubeChubby(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameManager.isVerified = false;
			verifyObject.SetActive (true);
			while (!GameManager.isVerified)
				yield return null;
			ShareManager.OpenWebview1 ("y-tLLPifkYA");
		} else if (Application.platform == RuntimePlatform.Android) {
			OnYoutube ("y-tLLPifkYA");
		}
	}

	IEnumerator CheckYouTubeHeyDiddle(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameManager.isVerified = false;
			verifyObject.SetActive (true);
			while (!GameManager.isVerified)
				yield return null;
			ShareManager.OpenWebview1 ("nrd2A5ohn3w");
		} else if (Application.platform == RuntimePlatform.Android) {
			OnYoutube ("nrd2A5ohn3w");
		}
	}

	IEnumerator CheckYouTubeHickoryDickory(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameManager.isVerified = false;
			verifyObject.SetActive (true);
			while (!GameManager.isVerified)
				yield return null;
			ShareManager.OpenWebview1 ("t0U-1Rcq-Qg");
		} else if (Application.platform == RuntimePlatform.Android) {
			OnYoutube ("t0U-1Rcq-Qg");
		}
	}

	IEnumerator CheckYouTubeHumpty(){
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			GameManager.isVerified = false;
			verifyObject.SetActive (true);
			while (!GameManager.isVerified)
				yield return null;
			ShareManager.OpenWebview1 ("AIIj0mBX1jU");
		} else if (Application.platform == RuntimePlatform.Android) {
			OnYoutube ("AIIj0mBX1jU");
		}
	}

	/// <summary>
	/// Takes a string argument and ignores it.
	/// </summary>
	public void collWinClose(string dummy){
		collWin.SetActive(false);
		SoundOn ();
	}

	/// <summary>
	/// StopAllCoroutines ends any CheckYouTube coroutine still waiting for verification, so no
	/// video opens after the panel closes.
	/// </summary>
	void VerifyClose(){
		verifyObject.SetActive(false);
		StopAllCoroutines ();
	}

	/// <summary>
	/// Resets zoom, then calls the string overload, which resets it again.
	/// </summary>
	public void Normalize(){
		zoom.transform.localPosition = new Vector3 (0, 0, 0);
		zoom.transform.localScale = new Vector3(1, 1, 1);
		print ("Normalized");
		Normalize ("iuhdfgi");
	}

	public void Normalize(string dummy){
		zoom.transform.localPosition = new Vector3 (0, 0, 0);
		zoom.transform.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// Like next and back, this is forwarded only while GameManager.activeLevel is false.
	/// </summary>
	void home(){
		if(!GameManager.activeLevel) GameObject.Find("_GameManager").GetComponent<GameManager>().gameBack();
	}

	void next(){
		if(!GameManager.activeLevel) GameObject.Find("_GameManager").GetComponent<GameManager>().LoadNext();
	}

	void back(){
		if(!GameManager.activeLevel) GameObject.Find("_GameManager").GetComponent<GameManager>().LoadPrev();
	}

	void OpenHelp(){
		GameObject.Find("_GameManager").GetComponent<GameManager>().OpenHelpView();
	}

	void SoundOff(){
		soundOff.SetActive(true);
		soundOn.SetActive(false);
		Camera.main.GetComponent<AudioSource> ().volume = 0;
		GetComponent<AudioSource>().volume = 0;
		GameObject.Find("UI").GetComponent<AudioSource>().volume = 0;
		PlayerPrefs.SetInt ("isMute", 1);
	}

	void SoundOn(){
		soundOn.SetActive(true);
		soundOff.SetActive(false);
		// Play restarts this source from the beginning.
		GetComponent<AudioSource>().Play();
		// After the level is finished, the camera's audio stays at 0.
		if (!PuzzleManager.isGameFinish) {
			Camera.main.GetComponent<AudioSource> ().volume = 1;
		}
		GetComponent<AudioSource>().volume = 1;
		GameObject.Find("UI").GetComponent<AudioSource>().volume = 1;
		PlayerPrefs.SetInt ("isMute", 0);
	}

	/// <summary>
	/// Fetches UnityPlayer's static currentActivity and passes it, with the video id, to the
	/// helper's static Openyoutube method. It is called only from Android branches.
	/// </summary>
	void OnYoutube(string VideoID){
		AndroidJavaClass ToastHelper = new AndroidJavaClass("com.selmerio.selmerioPuzzle.ToastHelper");
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		ToastHelper.CallStatic("Openyoutube", currentActivity,VideoID);
	}
}
