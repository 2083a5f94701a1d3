/*
 * A level-select button that sits in a scrollable Content list and animates into and out of a
 * zoomed "loading" position. Start optionally loads a PNG thumbnail into the first child's sprite.
 * If a game was already started and the saved LoadedLevel matches this button, Start also plays
 * StartAnim to return the button to its slot. Loader and StartAnim only set flags and wait; Update
 * reads those flags and moves the objects each frame. Both coroutines share state through
 * PlayerPrefs keys (btnLocationX, btnLocationY, ContentPosX), which Loader writes and StartAnim
 * reads.
 */
using UnityEngine;
using System.Collections;

public class MessageSender : MonoBehaviour {

	/// <summary>
	/// When true, every SendMessage from this button passes ParameterName as the argument.
	/// ParameterName is also the level id used in the thumbnail file name and the LoadedLevel
	/// check.
	/// </summary>
	[SerializeField] bool isParameter;
	[SerializeField] bool isThumbnail;
	[SerializeField] string MessageName;
	[SerializeField] string ParameterName;
	[SerializeField] GameObject Target;
	[SerializeField] GameObject LoadingTxt;
	[SerializeField] GameObject Content;

	/// <summary>
	/// Set and cleared by Loader and StartAnim and read by Update each frame. isClick blocks
	/// OnClick once Loader has begun.
	/// </summary>
	bool isLoad;
	bool isZoom;
	bool isUnload;
	bool isUnZoom;
	bool isClick;
	/// <summary>
	/// Content's starting y, which StartAnim slides the list back to.
	/// </summary>
	float contentY;
	Vector2 levelLocation;

	// Use this for initialization
	void Start () {
		if (isThumbnail) StartCoroutine (LoadImage ());

		// This has to run before StartAnim starts, because StartAnim moves Content to y = -6
		// before its first yield.
		contentY = Content.transform.position.y;

		if (UIManager.gameStart) {
			// The saved int is turned into a string for the comparison. For example, LoadedLevel 3
			// matches ParameterName "3", and a missing key reads as 0.
			if (PlayerPrefs.GetInt("LoadedLevel").ToString() == ParameterName) StartCoroutine (StartAnim ());
		}
	}

	IEnumerator LoadImage(){
		string thumbnailUrl = ("file://" + Application.persistentDataPath+ "/Thumbnail_" +  ParameterName+ ".png");
		print (thumbnailUrl);
		WWW www = new WWW (thumbnailUrl);
		yield return www;
		Texture2D tex = new Texture2D(2048, 1536, TextureFormat.PVRTC_RGB2, false);
		www.LoadImageIntoTexture (tex);
		www.Dispose ();
		// The sprite covers a 2048×1536 rect with its pivot at the centre.
		Sprite spr = Sprite.Create (tex, new Rect (0, 0, 2048 ,1536), new Vector2 (0.5f, 0.5f));
		transform.GetChild (0).gameObject.GetComponent<SpriteRenderer> ().sprite = spr;
	}

	// Update is called once per frame
	void Update () {
		// MoveTowards lands exactly on each target, which the waits in Loader and StartAnim compare against.
		float step = 10 * Time.deltaTime;
		if (isLoad) {
			// Moves at 10 units per second. Zooming uses step / 10 (1 scale unit per second) and
			// unloading uses 3 * step (30 units per second).
			transform.position = Vector3.MoveTowards (transform.position, new Vector3 (-1.5f, 1.5f, transform.position.z), step);
			Content.transform.position = Vector3.MoveTowards (Content.transform.position, new Vector3 (Content.transform.position.x, -6, Content.transform.position.z), step);
		}
		if (isZoom) transform.GetChild (0).localScale = Vector3.MoveTowards (transform.GetChild (0).localScale, new Vector3 (0.16f, 0.16f, 0.05f), step / 10);
		if (isUnZoom) transform.GetChild (0).localScale = Vector3.MoveTowards (transform.GetChild (0).localScale, new Vector3 (0.05f, 0.05f, 0.05f), step / 10);
		if (isUnload) {
			// Uses localPosition because StartAnim has put the button back under Content, so
			// levelLocation is in Content's coordinates.
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, new Vector3 (levelLocation.x, levelLocation.y, transform.localPosition.z), 3 * step);
			Content.transform.position = Vector3.MoveTowards (Content.transform.position, new Vector3 (Content.transform.position.x, contentY, Content.transform.position.z), step);
		}
	}

	void OnClick(){
		// Clicks are ignored while the list is being swiped and after Loader has started. This
		// requires the button to sit two levels below a tk2dUIScrollableArea, so they are ignored
		// too while StartAnim holds it outside the list.
		if (!isClick && transform.parent && !transform.parent.parent.GetComponent<tk2dUIScrollableArea> ().isSwipeScrollingInProgress) {
			if (isParameter) {
				Target.SendMessage (MessageName, ParameterName);
			} else {
				Target.SendMessage (MessageName);
			}
		}
	}

	void OnMouseDown(){

	}

	IEnumerator Loader(){
		// Taken while the button is still a child of Content, so these are list-local coordinates.
		// They are saved to PlayerPrefs so StartAnim can restore them after the scene reloads.
		levelLocation = new Vector2(transform.localPosition.x, transform.localPosition.y);
		isClick = true;
		print (levelLocation);
		PlayerPrefs.SetFloat ("btnLocationX", levelLocation.x);
		PlayerPrefs.SetFloat ("btnLocationY", levelLocation.y);
		// Detaching keeps the button in place while Content slides down to y = -6.
		transform.parent = null;
		isLoad = true;
		while(transform.position.x!=-1.5f) yield return null;
		while(Content.transform.position.y!=-6) yield return null;
		isZoom = true;
		transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
		LoadingTxt.SetActive (true);
		// The loading text shows for one second before the message is sent.
		yield return new WaitForSeconds (1f);
		if (isParameter) {
			Target.SendMessage (MessageName, ParameterName);
		} else {
			Target.SendMessage (MessageName);
		}

		// With gameStart set, the matching button's Start runs StartAnim the next time this scene
		// loads.
		UIManager.gameStart = true;
		PlayerPrefs.SetFloat ("ContentPosX", Content.transform.position.x);
	}

	IEnumerator StartAnim(){
		// Jumps straight to Loader's end state: detached, at (-1.5, 1.5), zoomed to 0.16, and
		// Content at -6 with its saved x.
		transform.parent = null;
		transform.position = new Vector3 (-1.5f, 1.5f, transform.position.z);
		transform.GetChild (0).localScale = new Vector3 (0.16f, 0.16f, 0.05f);
		transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
		Content.transform.position = new Vector3(PlayerPrefs.GetFloat("ContentPosX"), -6, Content.transform.position.z);
		isUnZoom = true;
		while(transform.GetChild (0).localScale.x!= 0.05f) yield return null;
		isUnZoom = false;
		transform.GetChild (0).GetChild (0).gameObject.SetActive (true);
		levelLocation = new Vector2(PlayerPrefs.GetFloat("btnLocationX"), PlayerPrefs.GetFloat("btnLocationY"));
		print (levelLocation);
		// Reparented before isUnload is set, so that levelLocation is read as a local position.
		transform.parent = Content.transform;
		isUnload = true;
		while(transform.position.x!=-1.5f) yield return null;
		while(Content.transform.position.y!=contentY) {
			print ("sd");
			yield return null;
		}
		// Clearing this stops Update from pulling Content back to contentY, so the list can scroll
		// again.
		isUnload = false;
	}

}
