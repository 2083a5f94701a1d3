// Stand-in for 2D Toolkit's UI classes: only the fields that the game's scripts and the example use.
using UnityEngine;

// The host's click sends messageName to targetObject.
public class tk2dButton : MonoBehaviour {
	public GameObject targetObject;
	public string messageName;
}

// isSwipeScrollingInProgress is true while the player swipes the list.
public class tk2dUIScrollableArea : MonoBehaviour {
	public float ContentLength;
	public bool isSwipeScrollingInProgress;
}

public class tk2dUICamera : MonoBehaviour {
}
