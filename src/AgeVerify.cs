using UnityEngine;

/// <summary>
/// The grown-ups' check before a link or video opens. Verify takes the year of birth as typed.
/// </summary>
public class AgeVerify : MonoBehaviour {

	void Verify (string year) {
		int born;
		if (int.TryParse (year, out born) && System.DateTime.Now.Year - born >= 18) {
			GameManager.isVerified = true;
			gameObject.SetActive (false);
		}
	}
}
