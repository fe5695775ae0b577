/*
 * Hides and restores a dialogue window. WindowDelete clears the text, stops the TextController and
 * hides the text, panel, name and own Image. WindowOpen shows them again but puts no text back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeakDelete : MonoBehaviour {
	public Text text;
	public TextController textC;
	public Text name;
	public Image namePanel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void WindowDelete(){
		textC.DeleteText ();
		textC.enabled = false;
		text.text = string.Empty;
		text.enabled = false;
		GetComponent<Image> ().enabled = false;
		namePanel.enabled = false;
		name.enabled = false;
	}

	public void WindowOpen(){
		text.enabled = true;
		textC.enabled = true;
		GetComponent<Image> ().enabled = true;
		namePanel.enabled = true;
		name.enabled = true;
	}
}
