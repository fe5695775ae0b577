/*
 * Handles the in-game menu buttons. StageSelect resets the StaticBeen flags and timer, then
 * returns to scene 1. GameBack re-enables the player and hides the menu. TodayBack restores every
 * person's saved rumour state. Start must run first, because every button uses the player and
 * system objects it looks up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSelect : MonoBehaviour {
	
	private GameObject player;
	private GameObject system;

	// Use this for initialization
	void Start () {
		// If no object has this tag or name, the call returns null and .gameObject throws.
		player = GameObject.FindGameObjectWithTag ("Player").gameObject;
		system = GameObject.Find ("System").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StageSelect(){
		player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select02");
		player.GetComponent<AudioSource>().Play();

		StaticBeen.SetDamageSw (false);
		StaticBeen.SetStartSw (true);

		StaticBeen.SetTime (0);

		// LoadScene completes only after the current frame, so the Destroy calls below still run
		// on this scene's objects.
		SceneManager.LoadScene (1);

		Destroy (player);
		Destroy (transform.parent.parent.gameObject);
		Destroy (system);
	}

	public void GameBack(){
		player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select03");
		player.GetComponent<AudioSource>().Play();
		// Undoes the pause by turning control and animation back on and deactivating the menu
		// stored in Dont_Scene on the grandparent.
		player.GetComponent<Control> ().enabled = true;
		player.GetComponent<Animator> ().enabled = true;
		transform.parent.parent.gameObject.GetComponent<Dont_Scene> ().menu.SetActive (false);
	}


	public void TodayBack(){
		// Copies values by index, so both saved arrays need at least as many entries as person.
		// UpdatePerson then applies the restored values.
		for(int i=0;i<system.GetComponent<Player>().person.Length;i++){
			system.GetComponent<Player> ().person [i].status.uwasa = StaticBeen.GetSaveUwasas () [i];
			system.GetComponent<Player> ().person [i].status.uwasaLv = StaticBeen.GetSaveUwasasLv () [i];
		}
		player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select02");
		player.GetComponent<AudioSource>().Play();
		system.GetComponent<Player> ().UpdatePerson ();
	}

}
