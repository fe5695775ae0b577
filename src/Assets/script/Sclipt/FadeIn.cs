/*
 * On start, fades the Canvas child Panel from its current alpha to 0 over 0.1 seconds with iTween.
 * The fade then re-enables the player's Control unless StaticBeen's damage or start switch is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour {
	private GameObject can,player;
	// Use this for initialization
	void Start () {
		can = GameObject.FindGameObjectWithTag ("Canvas").gameObject;
		player = GameObject.FindGameObjectWithTag ("Player").gameObject;
		Fade ();
	}

	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// フェードイン完了時にプレイヤーのコントロールを再開する
    /// </summary>
	void OnCompleteIn(){
		if (!StaticBeen.GetDamageSw () && !StaticBeen.GetStartSw ()) {
			player.GetComponent<Control> ().enabled = true;
		}
	}
    /// <summary>
    /// フェードの処理
    /// </summary>
	private void Fade(){
		iTween.ValueTo (gameObject, iTween.Hash ("from", can.transform.FindChild("Panel").gameObject.GetComponent<Image> ().color.a, "to",0,"time",0.1,
			                "onUpdate", "UpdateColor", "oncomplete", "OnCompleteIn", "oncompletetarget", gameObject));
	}
	private void UpdateColor(float alpha){
		// The color is rebuilt as black, so only the tweened alpha carries over from the old
		// color.
		can.transform.FindChild("Panel").gameObject.GetComponent<Image> ().color = new Color (0, 0, 0, alpha);    
    }
}
