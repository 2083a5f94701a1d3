/*
 * Shrinks a WhiteObject's x scale as its parent's x scale grows past 1.1, then writes the result
 * into startScale and DownScale. This runs 0.1 s after Start.
 */
using UnityEngine;

public class ScaleDecrease : MonoBehaviour {

	public Transform parentScale;
	float increasePercent;
	float initValue;
	float ScaleValue;
	// Use this for initialization
	void Start () {
		Invoke ("Normalize", 0.1f);
	}
	
	// Update is called once per frame
	void Update () {

	}

	void Normalize(){
		// For example, a parent x of 1.3 gives 0.2, so an initial x of 0.5 becomes 0.4. The y and
		// z values keep the initial value.
		increasePercent = parentScale.localScale.x - 1.1f;
		initValue = GetComponent<WhiteObject> ().startScale.x;
		ScaleValue = initValue - initValue * increasePercent;
		transform.localScale = new Vector3 (ScaleValue, initValue, initValue);
		GetComponent<WhiteObject> ().startScale = transform.localScale;
		initValue = GetComponent<WhiteObject> ().DownScale.x;
		ScaleValue = initValue - initValue * increasePercent;
		GetComponent<WhiteObject> ().DownScale = new Vector3 (ScaleValue, initValue, initValue);
	}
}
