using UnityEngine;

public class PaintDrip : MonoBehaviour {
	[SerializeField] GameObject paintDrip;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each press spawns a drip at the pointer. z is forced to 0 because the converted point
		// carries the camera's depth.
		if (Input.GetKeyDown (KeyCode.Mouse0)) {
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Instantiate (paintDrip, new Vector3(mousePos.x, mousePos.y, 0), Quaternion.identity);
		}
	}
}
