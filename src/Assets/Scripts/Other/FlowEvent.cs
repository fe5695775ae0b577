/*
 * Stages scripted crowd scenes for the people listed in StaticBeen. On start it checks
 * StaticBeen's switches in a fixed order and runs one coroutine. That coroutine steers people
 * through PersonNav, and the agent tagged Usya through UsyaNav and its NavMeshAgent, toward
 * meeting points. People are grouped or picked by the rumour held in the UwasaFlow component on
 * each person's "sotai" child, and speech bubbles and sounds mark who reacts. Each scene clears
 * its own StaticBeen switch or event id when it ends. Update clears the same value on any key
 * press but does not stop the running coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlowEvent: MonoBehaviour
{
	/// <summary>
	/// People gathered by UwasaDestroy whose rumour is cleared at the end of that scene. It is kept
	/// as a field so Update can clear the same people's rumours when a key press cuts the scene
	/// short. Entries are only ever added to it here.
	/// </summary>
	private List<GameObject> destroyPerson=new List<GameObject>();
	
	// Use this for initialization
	void Start ()
	{
		/*======================
				フロー
				========================*/
		if (StaticBeen.GetFlowSw ()) {
			StartCoroutine (StopPersons ());
		}
		/*======================
				動社フロー
				========================*/
		else if (StaticBeen.GetUsyaFlowSw ()) {
			StartCoroutine (UsyaFlow ());
		}
		/*======================
				動社フロー(破壊)
				========================*/
		else if (StaticBeen.GetDestroySw ()) {
			StartCoroutine (UwasaDestroy ());
		}
		/*======================
				動社イベント
				========================*/
		else if (StaticBeen.GetEventId () != 0) {
			StartCoroutine (UsyaEvents ());
		}
	}

	/// <summary>
	/// A key press ends a scene early by clearing its StaticBeen value. The Usya-flow switch has no
	/// branch here. For the destroy scene, this first does the rumour reset that UwasaDestroy does
	/// at its end, on whatever people it has gathered so far.
	/// </summary>
	void Update ()
	{
		if (Input.anyKeyDown) {
			if (StaticBeen.GetFlowSw ()) {
				StaticBeen.SetFlowSw (false);
			} else if (StaticBeen.GetDestroySw ()) {
				foreach (GameObject child in destroyPerson) {
					child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = 0;
					child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa = null;
					child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa3 ();
				}
				StaticBeen.SetDestroySw (false);
			} else if (StaticBeen.GetEventId () != 0) {
				StaticBeen.SetEventId (0);
			}
		}
	}

	/// <summary>
	/// Groups every person by rumour. In each group, members whose names are in
	/// StaticBeen.GetPersonName lead. One named member draws the rest of the group to itself. With
	/// two or more, the first two meet each other and the rest go to their midpoint. Groups with no
	/// named member stay put. All movement is awaited before the flow switch is cleared half a
	/// second later.
	/// </summary>
	IEnumerator StopPersons ()
	{
		// Three parallel lists indexed by group: the rumour, how many people share it, and those
		// people. For example, rumours A, B, A give group 0 = A with 2 people and group 1 = B with
		// 1 person.
		List<Uwasa> uwasaStock = new List<Uwasa> ();
		List<int> uwasaCount = new List<int> ();
		List<List<GameObject>> personRank = new List<List<GameObject>> ();

		foreach (GameObject child in StaticBeen.GetPerson()) {
			if (uwasaStock.Count == 0) {
				uwasaStock.Add (child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa);
				uwasaCount.Add (1);
				personRank.Add (new List<GameObject> ());
				personRank [personRank.Count - 1].Add (child);
			} 
			else {
				bool flowSw = true;
				for (int i = 0; i < uwasaStock.Count; i++) {
					// When a stored group rumour is null, calling Equals on it throws and the
					// catch moves on to the next group. A null group is therefore never joined,
					// and a person who matches no group opens a new one below.
					try{
						if (uwasaStock [i].Equals (child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa)) {
							flowSw = false;
							uwasaCount [i] += 1;
							personRank [i].Add (child);
							break;
						}
					}catch(System.NullReferenceException){}
				}
				if (flowSw == true) {
					uwasaStock.Add (child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa);
					uwasaCount.Add (1);
					personRank.Add (new List<GameObject> ());
					personRank [personRank.Count - 1].Add (child);
				}
			}
		}
		List<Coroutine> coroutines = new List<Coroutine> ();
		for (int i =0; i<uwasaStock.Count;i++) {
			// countUwasa counts name matches, not people, so a member whose name is listed twice
			// in GetPersonName counts twice.
			int countUwasa = 0;
			List<GameObject> stockPeroson = new List<GameObject>();
			foreach (GameObject child in personRank[i]) {
				foreach(string name in StaticBeen.GetPersonName()){
					if(name.Equals(child.transform.FindChild("sotai").GetComponent<UwasaFlow>().person.status.name)){
						countUwasa+=1;
						stockPeroson.Add(child);
					}
				}
			}
			// With exactly one leader, every other member gets PersonWait toward the leader's
			// head, in group order. The 0.1 s wait runs for each member, the leader included, so
			// starts are staggered.
			if (countUwasa == 1) {
				for(int k= 0;k<personRank[i].Count;k++){
					bool okSw=true;
					foreach(GameObject child in stockPeroson){
						if (personRank [i] [k].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name)) {
							okSw=false;
							break;
						}
					}
					if(okSw){
						coroutines.Add (StartCoroutine (PersonWait (i,k,personRank,stockPeroson)));
					}
					yield return new WaitForSeconds (0.1f);
				}
			} 
			else if (countUwasa >= 2) {
				// With two or more leaders, only the first two found are used. Their midpoint is
				// the component-wise average: (0,0,0) and (4,0,2) give (2,0,1). It is placed as a
				// new "Centor" object that the rest of the group later walks to.
				Vector3 v1 = stockPeroson [0].transform.position;
				Vector3 v2 = stockPeroson [1].transform.position;
				Vector3 center = new Vector3 ((v1.x + v2.x) / 2, (v1.y + v2.y) / 2, (v1.z + v2.z) / 2);
				GameObject obj=new GameObject("Centor");
				obj.transform.position=center;
				// Each of the pair targets the other's head, so they walk toward each other.
				// PersonUwasaFlowWait then runs both walks before moving the others.
				stockPeroson [0].GetComponent<PersonNav> ().target = stockPeroson [1].GetComponent<PersonNav> ().head.transform;
				stockPeroson [0].GetComponent<PersonNav> ().targetAgent = stockPeroson [1].GetComponent<PersonNav> ().head.transform;
				stockPeroson [1].GetComponent<PersonNav>().target=stockPeroson[0].GetComponent<PersonNav> ().head.transform;
				stockPeroson [1].GetComponent<PersonNav>().targetAgent=stockPeroson[0].GetComponent<PersonNav> ().head.transform;
				coroutines.Add(StartCoroutine(PersonUwasaFlowWait(i,personRank,stockPeroson,stockPeroson[0].GetComponent<PersonNav>().StartMove(),stockPeroson[1].GetComponent<PersonNav>().StartMove(),obj)));
			}
		}
		// Yielding a Coroutine waits until it finishes, so this waits for every started group
		// sequence in turn. Ones already done return at once.
		foreach (Coroutine child in coroutines) {
			yield return child;
		}
		yield return new WaitForSeconds (0.5f);
		// Clearing the switch marks the flow as over; a key press in Update may already have
		// cleared it.
		StaticBeen.SetFlowSw (false);
		yield return null;
	}
	
	/// <summary>
	/// Plays the person's sound and shows a red "?" bubble. PersonNav.target is pointed at the
	/// leader's head during a one-second pause. Then the bubble is hidden, targetAgent is set to
	/// the same head, and the method waits until StartMove ends.
	/// </summary>
	IEnumerator PersonWait(int i,int k, List<List<GameObject>> personRank, List<GameObject> stockPeroson){
		personRank [i] [k].GetComponent<AudioSource> ().Play ();
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").GetComponent<SpriteRenderer> ().enabled = true;
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().text = "?";
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().color=Color.red;
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<MeshRenderer> ().enabled = true;
		personRank [i] [k].GetComponent<PersonNav> ().target = stockPeroson [0].GetComponent<PersonNav> ().head.transform;
		yield return new WaitForSeconds (1f);
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").GetComponent<SpriteRenderer> ().enabled =false;
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<MeshRenderer> ().enabled = false;
		personRank [i] [k].GetComponent<PersonNav> ().targetAgent = stockPeroson [0].GetComponent<PersonNav> ().head.transform;
		yield return StartCoroutine(personRank [i] [k].GetComponent<PersonNav> ().StartMove ());
	}
	
	/// <summary>
	/// Same steps as PersonWait, except both targets are the midpoint object passed in rather than
	/// a leader's head.
	/// </summary>
	IEnumerator PersonWait2(int i,int k, List<List<GameObject>> personRank,GameObject obj){
		personRank [i] [k].GetComponent<AudioSource> ().Play ();
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").GetComponent<SpriteRenderer> ().enabled = true;
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().text = "?";
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<TextMesh> ().color=Color.red;
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<MeshRenderer> ().enabled = true;
		personRank [i] [k].GetComponent<PersonNav> ().target = obj.transform;
		yield return new WaitForSeconds (1f);
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").GetComponent<SpriteRenderer> ().enabled =false;
		personRank [i] [k].transform.FindChild ("hukidashi").FindChild ("huki").FindChild ("Text").GetComponent<MeshRenderer> ().enabled = false;
		personRank [i] [k].GetComponent<PersonNav> ().targetAgent = obj.transform;
		yield return StartCoroutine(personRank [i] [k].GetComponent<PersonNav> ().StartMove ());
	}
	
	/// <summary>
	/// Runs the two leaders' walks at the same time and waits for both. Only then does it start the
	/// rest of group i toward obj, 0.1 s apart, and wait until every one of their StartMove runs
	/// ends.
	/// </summary>
	IEnumerator PersonUwasaFlowWait(int i,List<List<GameObject>> personRank,List<GameObject> stockPeroson,IEnumerator ie1,IEnumerator ie2,GameObject obj){
		List<Coroutine> coroutines=new List<Coroutine>();
		coroutines.Add(StartCoroutine (ie1));
		coroutines.Add(StartCoroutine (ie2));
		foreach (Coroutine child in coroutines) {
			yield return child;
		}
		coroutines=new List<Coroutine>();
		for(int k= 0;k<personRank[i].Count;k++){
			bool okSw=true;
			foreach(GameObject child in stockPeroson){
				// A member is left out when its name equals either of the first two leaders'
				// names. A third named member in the group is not left out and walks to the
				// midpoint with the rest.
				if (personRank [i] [k].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (stockPeroson[0].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name)||personRank [i] [k].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (stockPeroson[1].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name)) {
					okSw=false;
					break;
				}
			}
			if(okSw){
				coroutines.Add(StartCoroutine (PersonWait2 (i,k,personRank,obj)));
			}
			yield return new WaitForSeconds (0.1f);
		}
		foreach (Coroutine child in coroutines) {
			yield return child;
		}
		yield return null;
	}

	/// <summary>
	/// Gathers everyone whose rumour equals StaticBeen.GetUsyaFlowUwasa and brings them together.
	/// It then sends the Usya agent to where they met and clears the Usya-flow switch.
	/// </summary>
	IEnumerator UsyaFlow (){
		List<Coroutine> coroutines = new List<Coroutine> ();
		List<GameObject> persons=new List<GameObject>();
		foreach(GameObject child in StaticBeen.GetPerson()){
			// A person with a null rumour throws on Equals, and the catch leaves them out.
			try{
				if (child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa.Equals(StaticBeen.GetUsyaFlowUwasa())) {
					persons.Add (child);
				}
			}catch(System.NullReferenceException){}
		}
		// Fallback goal used when no one matches: a new empty object at the origin, where any new
		// GameObject starts. It is created on every run, even when a later branch replaces it.
		GameObject savePos=new GameObject("empty");
		// With two or more people, the first two walk to each other's heads, every further person
		// walks to their midpoint, and the midpoint becomes the agent's goal. With exactly one,
		// the agent goes to that person and nobody else moves.
		if (persons.Count >= 2) {
			Vector3 v1 = persons [0].transform.position;
			Vector3 v2 = persons [1].transform.position;
			Vector3 center = new Vector3 ((v1.x + v2.x) / 2, (v1.y + v2.y) / 2, (v1.z + v2.z) / 2);
			GameObject obj=new GameObject("Centor");
			obj.transform.position=center;
			savePos=obj;
			persons [0].GetComponent<PersonNav> ().target = persons [1].GetComponent<PersonNav> ().head.transform;
			persons [0].GetComponent<PersonNav> ().targetAgent = persons [1].GetComponent<PersonNav> ().head.transform;
			coroutines.Add (StartCoroutine(persons[0].GetComponent<PersonNav>().StartMove()));
			persons [1].GetComponent<PersonNav>().target=persons[0].GetComponent<PersonNav> ().head.transform;
			persons [1].GetComponent<PersonNav>().targetAgent=persons[0].GetComponent<PersonNav> ().head.transform;
			coroutines.Add (StartCoroutine(persons[1].GetComponent<PersonNav>().StartMove()));
			if (persons.Count >= 3) {
				for(int i=2;i<persons.Count;i++){
					persons [i].GetComponent<PersonNav>().target=obj.transform;
					persons [i].GetComponent<PersonNav>().targetAgent=obj.transform;
					coroutines.Add (StartCoroutine (persons [i].GetComponent<PersonNav> ().StartMove ()));
				}
			}
		}
		else if (persons.Count == 1) {
			savePos = persons [0];
		}
		// All walks must end before the agent reacts. With fewer than two people the list is empty
		// and this passes at once.
		foreach (Coroutine child in coroutines) {
			yield return child;
		}

		// The agent plays a sound and shows a "?" bubble for one second. Its NavMeshAgent is then
		// sent to the goal's position at that moment, and StartMoveUsya is awaited before a
		// further half-second pause.
		GameObject usya=GameObject.FindGameObjectWithTag("Usya").gameObject;
		usya.GetComponent<AudioSource> ().clip = Resources.Load<AudioClip> ("Se/pickup03");
		usya.GetComponent<AudioSource> ().Play ();
		usya.GetComponent<UsyaNav> ().target = savePos.transform;
		usya.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = true;
		usya.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<TextMesh> ().text = "?";
		usya.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = true;
		yield return new WaitForSeconds (1f);
		usya.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = false;
		usya.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = false;
		usya.GetComponent<NavMeshAgent> ().SetDestination (savePos.transform.position);
		yield return StartCoroutine(usya.GetComponent<UsyaNav>().StartMoveUsya());
		yield return new WaitForSeconds (0.5f);
		StaticBeen.SetUsyaFlowSw (false);
		yield return null;
	}
	
	/// <summary>
	/// Gathers people by the same rule as UsyaFlow, but into destroyPerson, and does not move the
	/// Usya agent. Once all walks end, each gathered person's rumour is set to null with level 0
	/// and UpdateUwasa3 is called on them. Then the destroy switch is cleared.
	/// </summary>
	IEnumerator UwasaDestroy (){
		List<Coroutine> coroutines = new List<Coroutine> ();
		foreach(GameObject child in StaticBeen.GetPerson()){
			try{
				// Compares against the same StaticBeen.GetUsyaFlowUwasa value as UsyaFlow; people
				// with null rumours are skipped by the catch.
				if (child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa.Equals(StaticBeen.GetUsyaFlowUwasa())) {
					destroyPerson.Add (child);
				}
			}catch(System.NullReferenceException){}
		}
		GameObject savePos=new GameObject("empty");
		if (destroyPerson.Count >= 2) {
			Vector3 v1 = destroyPerson [0].transform.position;
			Vector3 v2 = destroyPerson [1].transform.position;
			Vector3 center = new Vector3 ((v1.x + v2.x) / 2, (v1.y + v2.y) / 2, (v1.z + v2.z) / 2);
			GameObject obj=new GameObject("Centor");
			obj.transform.position=center;
			savePos=obj;
			destroyPerson [0].GetComponent<PersonNav> ().target = destroyPerson [1].GetComponent<PersonNav> ().head.transform;
			destroyPerson [0].GetComponent<PersonNav> ().targetAgent = destroyPerson [1].GetComponent<PersonNav> ().head.transform;
			coroutines.Add (StartCoroutine(destroyPerson[0].GetComponent<PersonNav>().StartMove()));
			destroyPerson [1].GetComponent<PersonNav>().target=destroyPerson[0].GetComponent<PersonNav> ().head.transform;
			destroyPerson [1].GetComponent<PersonNav>().targetAgent=destroyPerson[0].GetComponent<PersonNav> ().head.transform;
			coroutines.Add (StartCoroutine(destroyPerson[1].GetComponent<PersonNav>().StartMove()));
			if (destroyPerson.Count >= 3) {
				for(int i=2;i<destroyPerson.Count;i++){
					destroyPerson [i].GetComponent<PersonNav>().target=obj.transform;
					destroyPerson [i].GetComponent<PersonNav>().targetAgent=obj.transform;
					coroutines.Add (StartCoroutine (destroyPerson [i].GetComponent<PersonNav> ().StartMove ()));
				}
			}
		}
		else if (destroyPerson.Count == 1) {
			savePos = destroyPerson [0];
		}

		foreach (Coroutine child in coroutines) {
			yield return child;
		}
		// The reset comes only after the walks, so people still carry the rumour while they
		// gather. Update runs this same reset if a key is pressed first.
		foreach (GameObject child in destroyPerson) {
			child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = 0;
			child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa = null;
			child.transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa3 ();
		}
		StaticBeen.SetDestroySw (false);
		yield return null;
	}
	
	/// <summary>
	/// Cases 1 to 4 run identical steps, and any other non-zero id does nothing before the reset.
	/// First UpdateUwasa2 runs on every person. Then each person whose name is in
	/// StaticBeen.GetPersonName is given the rumour and level stored in StaticBeen and visited by
	/// the Usya agent, one at a time in GetPerson order.
	/// </summary>
	IEnumerator UsyaEvents (){
		switch (StaticBeen.GetEventId ()) {
		case 1:
			
			GameObject usya = GameObject.FindGameObjectWithTag ("Usya").gameObject;
					// Every person is updated before any of them is given the new rumour in the
					// loop below.
					for(int i=0;i<StaticBeen.GetPerson().Count;i++){
						StaticBeen.GetPerson()[i].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
					}
					for(int j=0;j<StaticBeen.GetPerson().Count;j++){
					for (int k = 0; k < StaticBeen.GetPersonName().Count; k++) {
						
						// Because of the nested loops, a name listed twice in GetPersonName makes
						// the agent visit that person twice.
						if (StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (StaticBeen.GetPersonName () [k])) {
							StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa= StaticBeen.GetUsyaFlowUwasa();
							StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = StaticBeen.GetUsyaFlowUwasaLv();

							// The agent plays a sound and shows a "!" bubble for one second, then
							// heads for the person's position at that moment. The next visit
							// starts only when StartMoveUsya ends.
							usya.GetComponent<AudioSource> ().clip = Resources.Load<AudioClip> ("Se/pickup03");
							usya.GetComponent<AudioSource> ().Play ();
							usya.GetComponent<UsyaNav> ().target = StaticBeen.GetPerson () [j].transform;
							usya.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = true;
							usya.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<TextMesh> ().text = "!";
							usya.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = true;
							yield return new WaitForSeconds (1f);
							usya.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = false;
							usya.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = false;
							usya.GetComponent<NavMeshAgent> ().SetDestination (StaticBeen.GetPerson () [j].transform.position);
							yield return StartCoroutine(usya.GetComponent<UsyaNav>().StartMoveUsya());
						}
					}
			}
			break;
		// Same steps as case 1, using its own local for the agent.
		case 2:
			
			GameObject usya1 = GameObject.FindGameObjectWithTag ("Usya").gameObject;
			for(int i=0;i<StaticBeen.GetPerson().Count;i++){
				StaticBeen.GetPerson()[i].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
			}
			for(int j=0;j<StaticBeen.GetPerson().Count;j++){
				for (int k = 0; k < StaticBeen.GetPersonName().Count; k++) {
					if (StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (StaticBeen.GetPersonName () [k])) {
						StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa = StaticBeen.GetUsyaFlowUwasa();
						StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = StaticBeen.GetUsyaFlowUwasaLv();

						usya1.GetComponent<AudioSource> ().clip = Resources.Load<AudioClip> ("Se/pickup03");
						usya1.GetComponent<AudioSource> ().Play ();
						usya1.GetComponent<UsyaNav> ().target = StaticBeen.GetPerson () [j].transform;
						usya1.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = true;
						usya1.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<TextMesh> ().text = "!";
						usya1.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = true;
						yield return new WaitForSeconds (1f);
						usya1.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = false;
						usya1.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = false;
						usya1.GetComponent<NavMeshAgent> ().SetDestination (StaticBeen.GetPerson () [j].transform.position);
						yield return StartCoroutine(usya1.GetComponent<UsyaNav>().StartMoveUsya());
					}
				}
			}
			break;
		// Same steps as case 1, using its own local for the agent.
		case 3:
			
			GameObject usya2 = GameObject.FindGameObjectWithTag ("Usya").gameObject;
			for(int i=0;i<StaticBeen.GetPerson().Count;i++){
				StaticBeen.GetPerson()[i].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
			}
			for(int j=0;j<StaticBeen.GetPerson().Count;j++){
				for (int k = 0; k < StaticBeen.GetPersonName().Count; k++) {
					
					if (StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (StaticBeen.GetPersonName () [k])) {
						StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa= StaticBeen.GetUsyaFlowUwasa();
						StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = StaticBeen.GetUsyaFlowUwasaLv();

						usya2.GetComponent<AudioSource> ().clip = Resources.Load<AudioClip> ("Se/pickup03");
						usya2.GetComponent<AudioSource> ().Play ();
						usya2.GetComponent<UsyaNav> ().target = StaticBeen.GetPerson () [j].transform;
						usya2.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = true;
						usya2.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<TextMesh> ().text = "!";
						usya2.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = true;
						yield return new WaitForSeconds (1f);
						usya2.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = false;
						usya2.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = false;
						usya2.GetComponent<NavMeshAgent> ().SetDestination (StaticBeen.GetPerson () [j].transform.position);
						yield return StartCoroutine(usya2.GetComponent<UsyaNav>().StartMoveUsya());
					}
				}
			}
			break;
		// Same steps as case 1, using its own local for the agent.
		case 4:
			
			GameObject usya3 = GameObject.FindGameObjectWithTag ("Usya").gameObject;
			
			for(int i=0;i<StaticBeen.GetPerson().Count;i++){
				StaticBeen.GetPerson()[i].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().UpdateUwasa2 ();
			}
			for(int j=0;j<StaticBeen.GetPerson().Count;j++){
				for (int k = 0; k < StaticBeen.GetPersonName().Count; k++) {
					
					if (StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.name.Equals (StaticBeen.GetPersonName () [k])) {
						StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasa= StaticBeen.GetUsyaFlowUwasa();
						StaticBeen.GetPerson () [j].transform.FindChild ("sotai").GetComponent<UwasaFlow> ().person.status.uwasaLv = StaticBeen.GetUsyaFlowUwasaLv();

						usya3.GetComponent<AudioSource> ().clip = Resources.Load<AudioClip> ("Se/pickup03");
						usya3.GetComponent<AudioSource> ().Play ();
						usya3.GetComponent<UsyaNav> ().target = StaticBeen.GetPerson () [j].transform;
						usya3.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = true;
						usya3.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<TextMesh> ().text = "!";
						usya3.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = true;
						yield return new WaitForSeconds (1f);
						usya3.transform.FindChild ("Hud").FindChild ("Hukidashi").GetComponent<SpriteRenderer> ().enabled = false;
						usya3.transform.FindChild ("Hud").FindChild ("Hukidashi").FindChild ("icon").GetComponent<MeshRenderer> ().enabled = false;
						usya3.GetComponent<NavMeshAgent> ().SetDestination (StaticBeen.GetPerson () [j].transform.position);
						yield return StartCoroutine(usya3.GetComponent<UsyaNav>().StartMoveUsya());
					}
				}
			}
			break;
		}
		// Reached after all visits, or at once for ids outside 1 to 4. Clearing the id ends the
		// event, as Update does on a key press.
		StaticBeen.SetEventId (0);
		yield return null;
		

	}
}
