using UnityEngine;

/// <summary>
/// Holds an Uwasa reference; Start and Update do nothing.
/// </summary>
public class CharacterHUD : MonoBehaviour {
    public Uwasa uwasa; //エネミーが吹聴する噂

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
