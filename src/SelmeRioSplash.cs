using UnityEngine;

public class SelmeRioSplash : MonoBehaviour {

	public AnimationClip splash;
	 
	// Use this for initialization
	void Start () {
        // Needs an AudioSource on this object; plays once, when the object is first enabled.
        GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
