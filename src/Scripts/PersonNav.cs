/*
 * Drives one character. Each frame, a NavMeshAgent steers it toward targetAgent, its head turns
 * toward target, and the animator's "Speed" follows the agent's velocity. When StaticBeen's flow
 * switch is on, Start marks the character as original if its name is in StaticBeen's list, calling
 * UwasaFlow.UpdateUwasa2 at each match. It also copies the level of a matching rumour. StartMove
 * waits for the character to stop, starts a looping speech bubble, then plays a sound and updates
 * the rumour again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PersonNav : MonoBehaviour {
	
	public Transform target;
	public Transform targetAgent;
	public GameObject head;

	private NavMeshAgent agent;

	public Animator animator;

	/// <summary>
	/// Set in Start. Decides which sound and effect StartMove uses.
	/// </summary>
	private bool original=false;

	// Use this for initialization
	void Start () {
		agent = GetComponent<NavMeshAgent> ();
		if (StaticBeen.GetFlowSw ()) {
			// There is no break, so a name listed twice triggers UpdateUwasa2 twice.
			foreach (string name in StaticBeen.GetPersonName()) {
				if (name.Equals (transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name)) {
					transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
					original = true;
				}
			}

		}

		if (StaticBeen.GetFlowSw ()) {
			// GetUwasas and GetUwasaLv are parallel arrays. The first matching rumour supplies the
			// level.
			for(int i=0;i<StaticBeen.GetUwasas().Length;i++){
				if(StaticBeen.GetUwasas()[i].Equals(transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa)){
					transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = StaticBeen.GetUwasaLv () [i];
					break;
				}

			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Any exception from these calls is caught and discarded, ending that frame's update.
		try {
			head.transform.LookAt (target);
			agent.SetDestination (targetAgent.position);
			// Squared speed: moving at 2 units/s sends 4 to "Speed".
			animator.SetFloat ("Speed", agent.velocity.sqrMagnitude);
		} catch (System.Exception) {

		}
	}

	/// <summary>
	/// After one second, samples the position every 0.1 s and stops waiting once two samples match.
	/// Vector3 == treats nearly equal positions as equal.
	/// </summary>
	public IEnumerator StartMove(){
		yield return new WaitForSeconds (1.0f);
		Vector3 lastPos = this.transform.position;
		yield return new WaitForSeconds (0.1f);
		while (transform.position != lastPos) {
			lastPos = this.transform.position;
			yield return new WaitForSeconds (0.1f);
		}
		// Nothing here stops this loop, so it runs for the rest of the coroutine host's life.
		StartCoroutine (SpeakDisp ());

		yield return new WaitForSeconds (1.0f);
		// original takes precedence, so a listed character gets "poyo" plus particles even when
		// the flow switch is on.
		if (original) {
			GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/poyo");
			GetComponent<AudioSource>().Play();

			transform.FindChild ("hukidashi").FindChild ("uwasa").FindChild("Particle").GetComponent<ParticleSystem> ().Play ();
			transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
		} else if(StaticBeen.GetFlowSw()){
			GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/laser07");
			GetComponent<AudioSource>().Play();
			transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
		}

		yield return null;

	}

	/// <summary>
	/// Each cycle shows one, two, then three dots for 0.3 s each, then hides the bubble for 1 s,
	/// taking 1.9 s in total.
	/// </summary>
	IEnumerator SpeakDisp(){
		while (true) {
			transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().color = Color.black;
			transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().text = "･";
			transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<MeshRenderer> ().enabled = true;
			transform.FindChild ("hukidashi").FindChild ("huki").GetComponent<SpriteRenderer> ().enabled = true;
			yield return new WaitForSeconds (.3f);
			transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().text = "･･";
			yield return new WaitForSeconds (.3f);
			transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().text = "･･･";
			yield return new WaitForSeconds (.3f);
			transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<MeshRenderer> ().enabled = false;
			transform.FindChild ("hukidashi").FindChild ("huki").GetComponent<SpriteRenderer> ().enabled = false;
			yield return new WaitForSeconds (1.0f);
		}
		
	}
}
