using UnityEngine;

public class AssignTk2dTarget : MonoBehaviour {

	[SerializeField]
	private string TargetName;
	// Use this for initialization
	void Start () {
		// Runs once at start; Find returns null if no active object has this name.
		GetComponent<tk2dButton>().targetObject = GameObject.Find(TargetName);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
