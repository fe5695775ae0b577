using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// num is a build-settings index. The load replaces all currently open scenes.
	/// </summary>
	public void Load(int num){
		SceneManager.LoadScene (num);
	}
}
