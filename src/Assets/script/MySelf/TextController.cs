/*
 * Shows lines one at a time in a UI Text, moving to the next line on each Submit press, and clears
 * StaticBeen's speak flag after the last line.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour {
	public string[] scenarios;
	[SerializeField]
	private Text uiText;

	private int currentLine = 0;

	// Update is called once per frame
	void Update () {
		//有効な間は現在のセリフを表示し、送信ボタンで次へ
		if (currentLine < scenarios.Length) {
			uiText.text = scenarios [currentLine];
			if (Input.GetButtonDown ("Submit")) {
				currentLine++;
				//最後のセリフの後で会話終了
				if (currentLine >= scenarios.Length) {
					StaticBeen.SetSpeakSw (false);
				}
			}
		}
	}

	public void SetText(string[] text){
		scenarios = text;
		currentLine = 0;
	}

	public void DeleteText(){
		scenarios = new string[0];
		currentLine = 0;
	}
}
