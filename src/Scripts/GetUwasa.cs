using UnityEngine;

public class GetUwasa : MonoBehaviour {

	[SerializeField]
	private Uwasa uwasa;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Gives the player this uwasa once, then hides itself so it cannot trigger again.
	/// </summary>
	void OnTriggerEnter(Collider col){
		if (col.tag.Equals ("Player")) {
			col.GetComponent<UwasaAdd>().uwasa = this.uwasa;

			gameObject.SetActive(false);
		}
	}
	

}
