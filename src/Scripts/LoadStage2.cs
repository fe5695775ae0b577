/*
 * Runs a stage-start sequence. AddativeLoad plays a sound, stores the stage names and positions in
 * StaticBeen, and fades "Panel" to black. When that finishes, it waits a second, then fades in
 * "Op" and its image. It then waits another second, shows the "Any" text, and loads startScene
 * once Update sees a key press. iTween calls the callbacks by their string names, so renaming any
 * of those methods breaks the chain.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadStage2 : MonoBehaviour {
	
	[SerializeField]
	private string startScene;
	[SerializeField]
	private int stageNum=1;

	[SerializeField]
	private GameObject[] stagesPos;
	[SerializeField]
	private string[] stagesName;


	/// <summary>
	/// Shared between StartWait2, which sets it and polls it, and Update, which clears it on any
	/// key press.
	/// </summary>
	private bool waitEnd = false;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (waitEnd) {
			if (Input.anyKeyDown){
				GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/sh_pickup02");
				GetComponent<AudioSource>().Play();
				waitEnd = false;
			}
		}
	}

	public void AddativeLoad(){
		EventSystem.current.SetSelectedGameObject(null);
				
		GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/sh_pickup02");
		GetComponent<AudioSource>().Play();

		StaticBeen.SetSceneList (stagesName);

		StaticBeen.SetScenePosList (stagesPos);

		FadeOut ();

	}
	
	void OnComplete(){
		StartCoroutine(StartWait());
	}
	
	IEnumerator StartWait(){
		yield return new WaitForSeconds(1.0f);
		FadeIn ();
		yield return null;
	}

	void OnCompleteEnd(){
		StartCoroutine(StartWait2());
	}
	
	IEnumerator StartWait2(){
		yield return new WaitForSeconds(1.0f);
		transform.parent.transform.FindChild ("Any").gameObject.GetComponent<Text> ().enabled = true;

		waitEnd = true;
		// The coroutine checks the flag every 0.1 s, so the scene loads up to 0.1 s after the key
		// press.
		while(waitEnd){
			yield return new WaitForSeconds(0.1f);
		}


		SceneManager.LoadScene (startScene);
		
	}
	
	void FadeIn(){
		// Animates from 0 to 1 over 0.1 s. UpdateColor2 receives each value, and OnCompleteEnd
		// runs at the end.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", .1, "onUpdate", "UpdateColor2", "oncomplete", "OnCompleteEnd", "oncompletetarget", gameObject));
	}
	void UpdateColor2(float alpha){
		transform.parent.transform.FindChild ("Op").gameObject.GetComponent<Image> ().color = new Color (0, 0, 0, alpha);
		transform.parent.transform.FindChild ("Op").FindChild("Image").gameObject.GetComponent<Image> ().color = new Color (1, 1, 1, alpha);
	}
	void FadeOut(){
		// Starts from the panel's current alpha, so a partly dark panel continues from where it is
		// instead of jumping back to clear.
		iTween.ValueTo(gameObject, iTween.Hash("from", transform.parent.FindChild("Panel").gameObject.GetComponent<Image>().color.a, "to", 1, "time", .1, "onUpdate", "UpdateColor", "oncomplete", "OnComplete", "oncompletetarget", gameObject));
	}
	
	void UpdateColor(float alpha){
		transform.parent.transform.FindChild ("Panel").gameObject.GetComponent<Image> ().color = new Color (0, 0, 0, alpha);
	}
}
