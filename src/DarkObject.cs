using UnityEngine;

/// <summary>
/// A piece's silhouette. It shows the piece's sprite once the piece lands on it.
/// </summary>
public class DarkObject : MonoBehaviour {

	public GameObject Outline;
	Sprite ownSprite;

	void Awake () {
		ownSprite = GetComponent<SpriteRenderer> ().sprite;
	}

	public void Take (GameObject piece) {
		GetComponent<SpriteRenderer> ().sprite = piece.GetComponent<SpriteRenderer> ().sprite;
		Outline.SetActive (false);
	}

	public void Reset () {
		GetComponent<SpriteRenderer> ().sprite = ownSprite;
		Outline.SetActive (true);
	}
}
