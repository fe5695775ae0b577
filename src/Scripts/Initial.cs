using UnityEngine;
using UnityEngine.UI;

public class Initial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Needs a Button here. Selecting it gives keyboard or pad focus from the start.
		Button button = GetComponent<Button> ();
		button.Select ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
