using UnityEngine;

/// <summary>
/// A puzzle piece. tag is 1-based: its silhouette is PuzzleManager.DarkObjects[tag - 1]. Dropped within about
/// one unit of its silhouette it is placed, anywhere else it goes back where it lay.
/// </summary>
public class WhiteObject : MonoBehaviour {

	public int tag;
	public Vector3 startScale;
	[SerializeField] public Vector3 DownScale;
	Vector3 startPos;

	public void OnHelpDown () {
		startPos = transform.localPosition;
		transform.localScale = DownScale;
	}

	public void OnHelpUp () {
		transform.localPosition = startPos;
		transform.localScale = startScale;
	}

	void OnMouseDown () {
		OnHelpDown ();
	}

	void OnMouseDrag () {
		Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		transform.position = new Vector3 (mousePos.x, mousePos.y, transform.position.z);
	}

	void OnMouseUp () {
		PuzzleManager puzzle = transform.parent.GetComponent<PuzzleManager> ();
		GameObject dark = puzzle.DarkObjects [tag - 1];
		Vector3 gap = dark.transform.position - transform.position;
		if (new Vector3 (gap.x, gap.y, 0).magnitude < 1) {
			dark.GetComponent<DarkObject> ().Take (gameObject);
			puzzle.HideObjects (System.Array.IndexOf (puzzle.ActualObjects, gameObject));
			puzzle.NextObject ();
		} else {
			OnHelpUp ();
		}
	}
}
