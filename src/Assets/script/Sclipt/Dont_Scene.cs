using UnityEngine;

public class Dont_Scene : MonoBehaviour {
    public GameObject gameClear, gameOver, menu;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void Awake()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);
    }
}
