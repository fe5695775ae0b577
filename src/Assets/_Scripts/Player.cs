/*
 * Runs one stage's session, surviving scene loads. On a fresh start it finds or creates the canvas
 * and player, gives every person and usya a random scene, position and yaw for each day from 0 to
 * endTime, then plays the intro before the player can move. Pressing Action, or reaching
 * limitCount scene moves in UpdatePerson, fades to black and starts WaitSpread, which runs the
 * usya damage, usya event, destroy and spread passes, advances the day, and then returns to the
 * saved scene or ends the game. Coroutines wait by polling StaticBeen flags and the local
 * pictureSw, submitSw, completeSw and completeExpSw, which Update or iTween callbacks reset.
 * UsyaDead ends the stage once the HP slider reaches zero, showing scores and adding experience.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Kept across scene loads (see Awake) so the per-day schedules in person and usya, the canvas
/// reference and the running coroutines survive each SceneManager.LoadScene made during the day
/// cycle.
/// </summary>
public class Player : MonoBehaviour
{
	//生成するプレハブ
	[SerializeField]
	private GameObject target;
	//生成するプレハブ
	[SerializeField]
	private GameObject canvas;
	[SerializeField]
	private GameObject usyaIcon;
	//１シーンに出現できる最低人数
	public int minLimit = 0;
	//１シーンに出現できる最大人数
	public int maxLimit = 1;
	//出現できる最大力士レベル
	public float limitLv = 1;
	//噂レベルが上がる確率
	public float rate = 0.2f;
	//同時に動ける最大人数
	public int limitCount = 1;
	//力士が出る最低確率
	public int securityNumber = 1;
	//噂レベルの最大
	public int uwasaLvWidth = 1;
	//プレイヤー、力士双方の生成ゲームオブジェクト
	private GameObject obj;
	/// <summary>
	/// Canvas found by the "Canvas" tag or instantiated from canvas; every UI lookup by FindChild
	/// goes through it, and the reset paths destroy it.
	/// </summary>
	private GameObject can;
	/// <summary>
	/// Player object found by the "Player" tag or instantiated from target; its Control, Animator,
	/// Rigidbody, CapsuleCollider, CameraPos and AudioSource are toggled throughout this class.
	/// </summary>
	private GameObject player;
	//力士と回答者の配列
	public Person[] person;
	/// <summary>
	/// After Start, each entry's status.scene list holds one SceneStatus per day index 0..endTime,
	/// which UpdatePerson and the passes index with StaticBeen.GetTime(); usya[0].hp seeds the HP
	/// slider.
	/// </summary>
	public Usya[] usya;
	//ヒエラルキー上にあるオブジェクトを管理する
	private GameObject content;
	//終了条件に力士の行動が含まれていた場合
	private bool usyaFlowSw;
	private CursorLockMode wantedMode;
	//アニメーション終了判定
	private bool completeSw;
	/// <summary>
	/// Held true while the exp bar tween runs in UsyaDead; OnCompleteExp2, or OnCompleteExp when
	/// experience ends at exactly zero, clears it.
	/// </summary>
	private bool completeExpSw;
	/// <summary>
	/// Set by GameOver and UsyaDead to wait for a key; Update clears it on the next key press and
	/// plays the pickup sound.
	/// </summary>
	private bool submitSw;
	private GameObject selectObj;
	//ゲーム最初の操作説明表示判定
	private bool pictureSw;
	//ゲーム終了時の日数
	public int endTime = 1;
	/// <summary>
	/// When true, UsyaSpread scales damage by the number of believers: uwasaLv * (1 + count *
	/// rate), e.g. 4 * (1 + 3 * 0.2) = 6.4, cast to 6.
	/// </summary>
	public bool rateSw = false;

	/// <summary>
	/// Base points for the day score in UsyaDead; ranks give it in integer fifths, with S adding a
	/// fifth on top (120 at the default 100).
	/// </summary>
	public int maxNissuRank = 100;
	/// <summary>
	/// Base points for the uwasa-use score, ranked the same way as maxNissuRank.
	/// </summary>
	public int maxUwasaRank = 100;

	//どのシーンにいたか保存する
	private string saveActive = string.Empty;

	private List<UwasaEnter> haveUwasas = new List<UwasaEnter>();
	//実行中の日送り処理
	private IEnumerator waitSpread;

	/// <summary>
	/// DontDestroyOnLoad keeps this component alive through the LoadScene calls made by the
	/// day-cycle coroutines, so their chains keep running after each scene change.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Setup runs only while StaticBeen's start switch is set. Destroy takes effect at the end of
	/// the frame, so the rest of Start still executes, but the setup block below checks the same
	/// flag and is skipped.
	/// </summary>
	private void Start()
	{
		if (!StaticBeen.GetStartSw())
			Destroy(gameObject);

		//キャンバスオブジェクトを取得、または作成
		try
		{
			// FindGameObjectWithTag returns null when nothing has the tag, so reading .gameObject
			// throws NullReferenceException; the catch leaves can null and the next check
			// instantiates the prefab.
			can = GameObject.FindGameObjectWithTag("Canvas").gameObject;
		}
		catch (System.NullReferenceException) { }

		if (can == null)
			can = Instantiate(canvas);

		//プレイヤーオブジェクトを取得、または作成
		try
		{
			// Assigns both player and obj; obj stays null when no tagged player exists, and that
			// is what the following check tests.
			player = obj = GameObject.FindGameObjectWithTag("Player").gameObject;
		}
		catch (System.NullReferenceException) { }
		if (obj == null)
		{
			// A newly created player is placed at this object's position and turned 90 degrees
			// about Y.
			player = Instantiate(target).gameObject;
			player.transform.position = transform.position;
			player.transform.rotation = Quaternion.Euler(0, 90, 0);
		}

		if (StaticBeen.GetStartSw())
		{
			//なんか必要なものが入った配列を用意
			StaticBeen.SetUwasas(Resources.LoadAll<Uwasa>("Uwasa"));

			//それぞれの予想される場所やシーンに行くための角度等の設定を初期化
			foreach (Person p in person)
			{
				// Emptying each schedule list makes every scene[i] lookup below throw
				// ArgumentOutOfRangeException, so each day is filled through the catch path that
				// appends a new SceneStatus.
				p.status.scene = new List<SceneStatus>();
				p.status.uwasa = null;
				p.status.uwasaLv = 0;
			}
			foreach (Usya u in usya)
			{
				u.status.scene = new List<SceneStatus>();
				u.status.uwasa = null;
				u.status.uwasaLv = 0;
			}

			//力士のHp関係をセット
			can.transform.FindChild("Slider").gameObject.GetComponent<Slider>().maxValue = usya[0].hp;
			can.transform.FindChild("Slider").gameObject.GetComponent<Slider>().value = usya[0].hp;
			can.transform.FindChild("Hp").gameObject.GetComponent<Text>().text = usya[0].hp.ToString();
			can.transform.FindChild("HpMax").gameObject.GetComponent<Text>().text = usya[0].hp.ToString();

			//日にちをセット
			can.transform.FindChild("day").gameObject.GetComponent<Text>().text = ("残り" + (endTime - StaticBeen.GetTime()).ToString() + "日");

			//何回シーンを移動できるかをセット
			can.transform.FindChild("count").gameObject.GetComponent<Text>().text = ("残り" + (limitCount - StaticBeen.GetCount()).ToString() + "回");
			//現在のシーンに人がいるかを検索する際に使う変数
			GameObject[] _scenePosList = StaticBeen.GetScenePosList();
			// scenePosList[day][scene] is a per-day copy of the spawn points under each StaticBeen
			// scene-position object; each placement removes its point, so no two placements share
			// a point on the same day.
			List<List<List<GameObject>>> scenePosList = new List<List<List<GameObject>>>();
			// Inclusive bound gives endTime + 1 days, indexes 0..endTime, matching the day arrays
			// built below.
			for (int i = 0; i <= endTime; ++i)
			{
				scenePosList.Add(new List<List<GameObject>>(i));
				for (int j = 0; j < _scenePosList.Length; ++j)
				{
					scenePosList[i].Add(new List<GameObject>(j));
					foreach (Transform t in _scenePosList[j].transform)
					{
						scenePosList[i][j].Add(t.gameObject);
					}
				}
			}
			//力士再生成時に消えた力士が配置されていたかどうかを調べる際に使う変数
			int[,] thisUsya = new int[endTime + 1, StaticBeen.GetSceneList().Length];
			// thisUsya[day, scene] counts the persons placed in that scene on that day; usya are
			// placed only where it reaches securityNumber.
			for (int i = 0; i <= endTime; ++i)
			{
				for (int j = 0; j < StaticBeen.GetSceneList().Length; ++j)
				{
					thisUsya[i, j] = 0;
				}
			}

			//回答者の予想するシーンの設定
			for (int i = 0; i <= endTime; ++i)
			{
				//このシーンの人数を調べる
				int[] count = new int[StaticBeen.GetSceneList().Length];
				// count is rebuilt for each day, so minLimit and maxLimit apply to each day
				// separately.
				for (int j = 0; j < count.Length; ++j)
				{
					count[j] = 0;
				}

				//回答者を配置(変数を用意して、生成し、置き終わったら次の変数の系統に%移す
				//なんかよく分からなくなってkたので説明下糞！
				List<List<GameObject>> scene = new List<List<GameObject>>();
				// A second per-day copy of the spawn points, filled in the same order as
				// scenePosList[i], so one posRnd index removes the same point from both lists.
				for (int j = 0; j < _scenePosList.Length; ++j)
				{
					scene.Add(new List<GameObject>(j));
					foreach (Transform t in _scenePosList[j].transform)
					{
						scene[j].Add(t.gameObject);
					}
				}

				foreach (Person p in person)
				{
					try
					{
						if (!p.status.scene[i].scene.Equals(null))
						{
						}
						else
						{
							//ランダムに決めたシーンの人数が最大人数に達していたらそのシーンにはおかない
							int sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
							// max counts scenes that already hold minLimit persons today. While
							// some scene is below minLimit, draws repeat until they hit such a
							// scene; after that a scene is accepted while under maxLimit. Example
							// with 3 scenes, minLimit 1 and maxLimit 2: the first three persons
							// land one per scene, the next three bring each scene to two.
							int max = 0;
							foreach (int c in count)
							{
								if (c >= minLimit)
								{
									++max;
								}
							}

							if (max < StaticBeen.GetSceneList().Length)
							{
								while (count[sceneRnd] >= minLimit)
									sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
								++count[sceneRnd];
								++thisUsya[i, sceneRnd];

							}
							else
							{
								while (count[sceneRnd] >= maxLimit)
									sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
								++count[sceneRnd];
								++thisUsya[i, sceneRnd];
							}

							//可能性のある場所の決定
							int posRnd = Random.Range(0, scene[sceneRnd].Count);
							// A random yaw; UpdatePerson applies it to the spawned object's sotai
							// child, not the root.
							float angleRnd = Random.Range(0.0f, 360.0f);
							p.status.scene[i].scene = StaticBeen.GetSceneList()[sceneRnd];
							p.status.scene[i].pos = scene[sceneRnd][posRnd].transform.position + new Vector3(0, 0, 0);
							p.status.scene[i].angle = Quaternion.Euler(0, angleRnd, 0);

							//決定されたらListから削除
							scene[sceneRnd].RemoveAt(posRnd);
							// Removing the same index from both copies is valid because they were
							// built from the same transforms in the same order and lose points in
							// step.
							scenePosList[i][sceneRnd].RemoveAt(posRnd);
						}
					}
					catch (System.ArgumentOutOfRangeException)
					{
						// Taken when day i has no entry yet: the same scene choice as above, but a
						// new SceneStatus is appended, so with an emptied list days are added in
						// order 0, 1, 2 and so on.
						int sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
						int max = 0;
						foreach (int c in count)
						{
							if (c >= minLimit)
								++max;
						}

						if (max < StaticBeen.GetSceneList().Length)
						{
							while (count[sceneRnd] >= minLimit)
								sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
							++count[sceneRnd];
							++thisUsya[i, sceneRnd];

						}
						else
						{
							while (count[sceneRnd] >= maxLimit)
								sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
							++count[sceneRnd];
							++thisUsya[i, sceneRnd];
						}

						int posRnd = Random.Range(0, scene[sceneRnd].Count);
						float angleRnd = Random.Range(0.0f, 360.0f);
						SceneStatus _scene = new SceneStatus();
						_scene.scene = StaticBeen.GetSceneList()[sceneRnd];
						_scene.pos = scene[sceneRnd][posRnd].transform.position + new Vector3(0, 0, 0);
						_scene.angle = Quaternion.Euler(0, angleRnd, 0);
						scene[sceneRnd].RemoveAt(posRnd);
						scenePosList[i][sceneRnd].RemoveAt(posRnd);
						// Lands at index i because every earlier day for this person was appended
						// first.
						p.status.scene.Add(_scene);
					}
				}
			}

			//力士の予想シーンの決定
			foreach (Usya u in usya)
			{
				for (int i = 0; i <= endTime; ++i)
				{
					try
					{
						if (!u.status.scene[i].scene.Equals(null))
						{
						}
						else
						{
							//最低人数に達していないシーンには配置しない
							int sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
							// Only scenes holding at least securityNumber persons today are
							// accepted; the draw repeats until one qualifies, so a usya shares its
							// scene with persons.
							while (thisUsya[i, sceneRnd] < securityNumber)
								sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);

							//確定
							int posRnd = Random.Range(0, scenePosList[i][sceneRnd].Count);
							float angleRnd = Random.Range(0.0f, 360.0f);
							u.status.scene[i].scene = StaticBeen.GetSceneList()[sceneRnd];
							u.status.scene[i].pos = scenePosList[i][sceneRnd][posRnd].transform.position + new Vector3(0, 0, 0);
							u.status.scene[i].angle = Quaternion.Euler(0, angleRnd, 0);
							scenePosList[i][sceneRnd].RemoveAt(posRnd);

						}
					}
					catch (System.ArgumentOutOfRangeException)
					{
						// Catch path for a missing day entry: same choice as above, appended as a
						// new SceneStatus at index i.
						int sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
						while (thisUsya[i, sceneRnd] < securityNumber)
							sceneRnd = Random.Range(0, StaticBeen.GetSceneList().Length);
						int posRnd = Random.Range(0, scenePosList[i][sceneRnd].Count);
						float angleRnd = Random.Range(0.0f, 360.0f);
						SceneStatus _scene = new SceneStatus();
						_scene.scene = StaticBeen.GetSceneList()[sceneRnd];
						_scene.pos = scenePosList[i][sceneRnd][posRnd].transform.position + new Vector3(0, 0, 0);
						_scene.angle = Quaternion.Euler(0, angleRnd, 0);
						scenePosList[i][sceneRnd].RemoveAt(posRnd);
						u.status.scene.Add(_scene);
					}
				}
			}


			// Started only by the full setup; it keeps the player frozen until the intro screens
			// are dismissed.
			StartCoroutine(OpWait());
		}
	}

	//開始時の説明時
	IEnumerator OpWait()
	{
		// Control and Animator off and velocity zeroed so the player stays put while the intro
		// screens show.
		player.GetComponent<Control>().enabled = false;
		player.GetComponent<Animator>().enabled = false;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;

		// The prompt and pictureSw come one second after the picture, so key presses in that first
		// second are ignored.
		yield return new WaitForSeconds(1);

		can.transform.FindChild("Any").GetComponent<Text>().enabled = true;
		// Update clears pictureSw on the next key press; the loop polls every 0.1 s until then.
		pictureSw = true;
		while (pictureSw)
			yield return new WaitForSeconds(0.1f);

		//ゲーム開始ムービー終了
		can.transform.FindChild("Op").gameObject.SetActive(false);
		can.transform.FindChild("Any").GetComponent<Text>().enabled = false;

		//セリフがあるなら
		if (can.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>().scenarios.Length > 0)
		{
			// The dialogue wait lasts until the speak switch reads false; WindowDelete then hides
			// the panel.
			StaticBeen.SetSpeakSw(true);

			SpeakWindowTrue();

			can.transform.FindChild("SpeakPanel").FindChild("Text").GetComponent<Text>().enabled = true;
			can.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>().enabled = true;

			while (StaticBeen.GetSpeakSw())
				yield return new WaitForSeconds(0.1f);

			can.transform.FindChild("SpeakPanel").GetComponent<SpeakDelete>().WindowDelete();
		}

		//次郎的な操作説明の表示
		if (!StaticBeen.GetOne())
		{
			// The guide shows only while StaticBeen.GetOne() is false; SetOne(true) afterwards
			// makes later starts skip it.
			can.transform.FindChild("Guid").GetComponent<Image>().enabled = true;
			yield return new WaitForSeconds(1);

			can.transform.FindChild("Any").GetComponent<Text>().enabled = true;
			pictureSw = true;
			while (pictureSw)
				yield return new WaitForSeconds(0.1f);

			can.transform.FindChild("Guid").GetComponent<Image>().enabled = false;
			can.transform.FindChild("Any").GetComponent<Text>().enabled = false;
			StaticBeen.SetOne(true);
		}
		//プレイヤー操作を有効化
		player.GetComponent<Control>().enabled = true;
		player.GetComponent<Animator>().enabled=true;
		// Clearing the start switch means a later Start on another instance destroys itself and
		// skips setup.
		StaticBeen.SetStartSw(false);

		yield return null;
	}
	/// <summary>
	/// Shows the speak panel, name panel and name label with a fixed name; OpWait calls it before
	/// enabling the TextController.
	/// </summary>
	void SpeakWindowTrue()
	{
		//セリフ表示用の設定
		can.transform.FindChild("SpeakPanel").GetComponent<Image>().enabled = true;
		can.transform.FindChild("SpeakPanel").FindChild("NamePanel").GetComponent<Image>().enabled = true;
		can.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().text = "プレイヤー";
		can.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().enabled = true;
	}


	/// <summary>
	/// Two any-key waits use the same pattern: pictureSw for the intro, guide, end and ending
	/// pictures, submitSw for the game-over and result screens.
	/// </summary>
	private void Update()
	{
		if (pictureSw)
			if (Input.anyKeyDown)
			{
				pictureSw = false;
				player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/sh_pickup02");
				player.GetComponent<AudioSource>().Play();
			}

		if (submitSw)
			if (Input.anyKeyDown)
			{
				submitSw = false;
				player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/sh_pickup02");
				player.GetComponent<AudioSource>().Play();
			}

		//ダメージフラッシュ時以外の処理
		if (player.GetComponent<Control>().enabled && StaticBeen.GetDamageSw() == false)
		{
			//アクションボタンが押された際の処理
			if (Input.GetButtonDown("Action") && player.GetComponent<Control>().enabled == true)
			{
				// Action advances a day only while days remain; TimeElapsed sets the damage
				// switch, which blocks this whole branch until WaitSpread clears it.
				if (StaticBeen.GetTime() < endTime)
				{
					player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/sh_pickup02");
					player.GetComponent<AudioSource>().Play();
					TimeElapsed();
				}
			}

			//メニューボタンが押された際の処理
			if (Input.GetButtonDown("Menu") && player.GetComponent<Control>().enabled == true)
			{
				// Menu freezes the player the same way the intro does and opens the menu object
				// held by Dont_Scene.
				player.GetComponent<Control>().enabled = false;
				player.GetComponent<Animator>().enabled = false;
				player.GetComponent<Rigidbody>().velocity = Vector3.zero;
				can.GetComponent<Dont_Scene>().menu.SetActive(true);

				//セレクトを初期化する(これいる感じするんだよなあ？）
				EventSystem.current.SetSelectedGameObject(null);
				// The current selection is cleared first so GameBack becomes the selected control
				// when the menu opens.
				can.GetComponent<Dont_Scene>().menu.transform.FindChild("GameBack").GetComponent<Selectable>().Select();
			}
		}


	}

	/// <summary>
	/// Writes the day to StaticBeen and refreshes the remaining-days label; with endTime 7 and time
	/// 3 it shows 残り4日.
	/// </summary>
	public void SetTime(int _time)
	{
		StaticBeen.SetTime(_time);
		can.transform.FindChild("day").gameObject.GetComponent<Text>().text = ("残り" + (endTime - StaticBeen.GetTime()).ToString() + "日");
	}

	//回答者、力士の生成(タグで判定してるよね）
	public void UpdatePerson()
	{
		// Each icon under Map gets full alpha for the active scene and half alpha for the others.
		foreach (Transform scene in GetCanvas().transform.FindChild("Map"))
		{
			Scene _activeScene = SceneManager.GetActiveScene();
			if (_activeScene.name.Equals(scene.name))
			{
				scene.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else
			{
				scene.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}

			// Each usya sets or clears the same UsyaIcon, so with several usya the last one's
			// schedule decides the icon.
			foreach (Usya _usya in usya)
			{
				if (_usya.status.scene[StaticBeen.GetTime()].scene.Equals(scene.name))
				{
					scene.transform.FindChild("UsyaIcon").GetComponent<Image>().enabled = true;
				}
				else
				{
					scene.transform.FindChild("UsyaIcon").GetComponent<Image>().enabled = false;
				}
			}
		}
		can.transform.FindChild("count").gameObject.GetComponent<Text>().text = ("残り" + (limitCount - StaticBeen.GetCount()).ToString() + "回");

		//回答者のdestoroy
		var _consentor = GameObject.FindGameObjectsWithTag("Person");
		foreach (GameObject con in _consentor)
		{
			try
			{
				Destroy(con);
			}
			catch (MissingReferenceException)
			{
				print("a");
			}
		}
		StaticBeen.DestroyPerson();

		//回答者配置決定
		foreach (Person person in person)
		{
			try
			{
				// A person spawns only if today's entry names the active scene; a missing day
				// entry throws ArgumentOutOfRangeException and that person is skipped.
				if (person.status.scene[StaticBeen.GetTime()].scene == SceneManager.GetActiveScene().name)
				{
					var p = Instantiate(person.status.obj);
					// The agent is disabled while the position is set and then re-enabled, so it
					// starts from the placed position.
					p.GetComponent<NavMeshAgent>().enabled = false;
					p.transform.position = person.status.scene[StaticBeen.GetTime()].pos;
					p.transform.FindChild("sotai").rotation = person.status.scene[StaticBeen.GetTime()].angle;
					p.GetComponent<NavMeshAgent>().enabled = true;

					// The UwasaFlow on sotai gets a reference to this Person entry, tying the
					// spawned object to its schedule record.
					p.transform.FindChild("sotai").GetComponent<UwasaFlow>().person = person;
					StaticBeen.SetPerson(p);

				}
			}
			catch (System.ArgumentOutOfRangeException)
			{
				print("b");
			}
		}

		//力士のdestroy
		var _usyas = GameObject.FindGameObjectsWithTag("Usya");
		foreach (GameObject usya in _usyas)
		{
			Destroy(usya);
		}

		//力士配置決定
		foreach (Usya usya in usya)
		{
			try
			{
				// Usya are spawned only while the HP slider is above zero.
				if (can.transform.FindChild("Slider").gameObject.GetComponent<Slider>().value > 0)
				{
					if (usya.status.scene[StaticBeen.GetTime()].scene == SceneManager.GetActiveScene().name)
					{
						var u = Instantiate(usya.status.obj);
						u.GetComponent<NavMeshAgent>().enabled = false;
						u.transform.position = usya.status.scene[StaticBeen.GetTime()].pos;
						u.transform.FindChild("sotai").rotation = usya.status.scene[StaticBeen.GetTime()].angle;
						u.GetComponent<NavMeshAgent>().enabled = true;
						StaticBeen.SetUsya(u);
					}
				}
			}
			catch (System.ArgumentOutOfRangeException)
			{

			}
		}

		//シーン移動上限に達したらフラッシュ開始
		if (StaticBeen.GetCount() >= limitCount)
		{
			// Reaching the move limit (count >= limitCount, e.g. 3 of 3) ends the day the same way
			// the Action button does.
			TimeElapsed();
		}
	}

	/// <summary>
	/// For each scene, counts today's persons there and how many believe each uwasa. When the
	/// most-believed uwasa has more than half of them by integer division, it sets the destroy
	/// switch and plays that scene. Example: 5 persons with 3 believers gives 3 &gt; 5 / 2 = 2;
	/// with 4 persons, 2 believers is not enough.
	/// </summary>
	public IEnumerator PersonDestroy()
	{
		//シーンごとに回数分まわす
		for (int i = 0; i < StaticBeen.GetSceneList().Length; ++i)
		{
			//Listのインスタンス化
			int[] count = new int[StaticBeen.GetUwasas().Length];
			List<int> uwasaLv = new List<int>();
			for (int j = 0; j < StaticBeen.GetUwasas().Length; ++j)
			{
				uwasaLv.Add(0);
			}
			int personCount = 0;

			//初期化
			for (int j = 0; j < StaticBeen.GetUwasas().Length; ++j)
			{
				count[j] = 0;
				uwasaLv[j] = 0;
			}
			//なんのためにあるか分かんない変数
			StaticBeen.DestroyPersonName();

			//噂の状態を決定する処理(同じシーンにいて、同じ噂を信じている回答者の人数を調べる）
			for (int j = 0; j < person.Length; ++j)
			{
				// Only persons whose entry for the current day names scene i count; personCount
				// includes those holding no uwasa.
				if (StaticBeen.GetSceneList()[i] == person[j].status.scene[StaticBeen.GetTime()].scene)
				{
					++personCount;

					for (int k = 0; k < StaticBeen.GetUwasas().Length; ++k)
					{
						if (person[j].status.uwasa == StaticBeen.GetUwasas()[k])
						{
							// After DestroyPersonName cleared the list for this scene, each
							// matching believer's name is passed to StaticBeen.
							StaticBeen.SetPersonName(person[j].status.name);
							++count[k];
							// Levels of believers are summed and capped at limitLv after each
							// addition; levels 2 and 3 with limitLv 4 give 4.
							uwasaLv[k] += person[j].status.uwasaLv;
							//上限の決定
							uwasaLv[k] = (int)Mathf.Clamp(uwasaLv[k], 0, limitLv);
						}
					}
				}
			}

			//Listをコピーする
			List<Uwasa> uwasaList = new List<Uwasa>();
			uwasaList.AddRange(StaticBeen.GetUwasas());

			// Exchange sort on count, descending, moving uwasaList and uwasaLv with it so index 0
			// holds the most-believed uwasa and its level.
			for (int j = 0; j < count.Length; ++j)
			{
				for (int k = j + 1; k < count.Length; ++k)
				{
					//ソートする
					if (count[j] < count[k])
					{
						int saveC = count[j];
						int saveLv = uwasaLv[j];
						Uwasa saveU = uwasaList[j];

						count[j] = count[k];
						count[k] = saveC;

						uwasaList[j] = uwasaList[k];
						uwasaList[k] = saveU;

						uwasaLv[j] = uwasaLv[k];
						uwasaLv[k] = saveLv;
					}
				}
			}

			//ソートしたCountの一番最後から0まで回す
			for (int j = count.Length - 1; j >= 0; --j)
			{
				//このシーンにいる回答者人数0の値と、対応する噂をいらない変数に入れる
				if (count[j] == 0)
				{
					// Zero-count entries sit at the tail after the sort, so removing from the end
					// keeps uwasaList aligned with the front of count and leaves only uwasa
					// believed in this scene.
					uwasaList.RemoveAt(j);
				}
			}
			//もし回答者人数が0つまり人数が０で無いと入る
			if (count[0] > personCount / 2)
			{
				//？？？これなんのため？？？
				try
				{
					if (!uwasaList[0].Equals(null))
					{
						// A majority means count[0] is at least 1, so uwasaList has an entry here.
						StaticBeen.SetDestroySw(true);
					}
				}
				catch (System.NullReferenceException) { }

				//なんのため？？？
				StaticBeen.SetUsyaFlowUwasa(uwasaList[0]);
				//消す
				uwasaList.RemoveAt(0);
				uwasaLv.RemoveAt(0);
			}

			//噂の状態を回答者へ反映する処理
			if (StaticBeen.GetDestroySw())
			{
				// The player is frozen with gravity and collider off while scene i is loaded and
				// played.
				StaticBeen.SetDamageSw(true);
				player.GetComponent<Rigidbody>().velocity = Vector3.zero;
				player.GetComponent<Rigidbody>().useGravity = false;
				player.GetComponent<CapsuleCollider>().enabled = false;
				player.GetComponent<CameraPos>().enabled = false;

				// This object survives the load and keeps polling the destroy switch until it
				// reads false, then waits 0.5 s and fades out.
				SceneManager.LoadScene(StaticBeen.GetSceneList()[i]);

				can.transform.FindChild("Skip").GetComponent<Text>().enabled = true;
				//ゲームをクリックするまで制止させる
				while (StaticBeen.GetDestroySw())
					yield return new WaitForSeconds(0.1f);
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(FadeOut2());
			}
		}

		yield return null;
	}

	/// <summary>
	/// Same tally as PersonDestroy, then the spread step: persons in scene i who hold no uwasa and
	/// whose believeLv is at most the current leading level take that uwasa, and the candidates
	/// rotate so successive takers receive different uwasa in turn.
	/// </summary>
	public IEnumerator PersonSpread()
	{
		//以下、インスタンス化から始まって最後らへんしか見てない
		//シーンごとに回数分まわす
		for (int i = 0; i < StaticBeen.GetSceneList().Length; ++i)
		{
			//Listのインスタンス化
			int[] count = new int[StaticBeen.GetUwasas().Length];
			List<int> uwasaLv = new List<int>();
			for (int j = 0; j < StaticBeen.GetUwasas().Length; ++j)
			{
				uwasaLv.Add(0);
			}
			int personCount = 0;

			//初期化
			for (int j = 0; j < StaticBeen.GetUwasas().Length; ++j)
			{
				count[j] = 0;
				uwasaLv[j] = 0;
			}
			//なんのためにあるか分かんない変数
			StaticBeen.DestroyPersonName();

			//噂の状態を決定する処理(同じシーンにいて、同じ噂を信じている回答者の人数を調べる）
			for (int j = 0; j < person.Length; ++j)
			{
				if (StaticBeen.GetSceneList()[i] == person[j].status.scene[StaticBeen.GetTime()].scene)
				{
					++personCount;

					for (int k = 0; k < StaticBeen.GetUwasas().Length; ++k)
					{
						if (person[j].status.uwasa == StaticBeen.GetUwasas()[k])
						{
							StaticBeen.SetPersonName(person[j].status.name);
							++count[k];
							uwasaLv[k] += person[j].status.uwasaLv;
							//上限の決定
							uwasaLv[k] = (int)Mathf.Clamp(uwasaLv[k], 0, limitLv);
						}
					}
				}
			}

			// The per-uwasa levels go to StaticBeen in the original Uwasas order, before the sort
			// below reorders them.
			StaticBeen.SetUwasaLv(uwasaLv.ToArray());


			//イベントが起きるかどうかを決定する処理
			for (int j = 0; j < person.Length; ++j)
			{
				// Any uwasa with two or more believers in this scene sets the flow switch.
				if (StaticBeen.GetSceneList()[i] == person[j].status.scene[StaticBeen.GetTime()].scene)
				{
					for (int k = 0; k < StaticBeen.GetUwasas().Length; ++k)
					{
						if (count[k] >= 2)
						{
							StaticBeen.SetFlowSw(true);
						}
					}
				}
			}

			//Listをコピーする
			List<Uwasa> uwasaList = new List<Uwasa>();
			uwasaList.AddRange(StaticBeen.GetUwasas());

			for (int j = 0; j < count.Length; ++j)
			{
				for (int k = j + 1; k < count.Length; ++k)
				{
					//ソートする
					if (count[j] < count[k])
					{
						int saveC = count[j];
						int saveLv = uwasaLv[j];
						Uwasa saveU = uwasaList[j];

						count[j] = count[k];
						count[k] = saveC;

						uwasaList[j] = uwasaList[k];
						uwasaList[k] = saveU;

						uwasaLv[j] = uwasaLv[k];
						uwasaLv[k] = saveLv;
					}
				}
			}

			//ソートしたCountの一番最後から0まで回す
			for (int j = count.Length - 1; j >= 0; --j)
			{
				//このシーンにいる回答者人数0の値と、対応する噂をいらない変数に入れる
				if (count[j] == 0)
				{
					uwasaList.RemoveAt(j);
				}
			}

			if (uwasaList.Count != 0)
			{
				//配置決定
				//これは自分が変えたから大丈夫だと思いたい
				for (int j = 0; j < person.Length; ++j)
				{
					// Each eligible person takes the current head of uwasaList, and the head with
					// its level then moves to the back. With A (level 3) and B (level 2) the first
					// taker gets A, the next B, then A again; the believeLv test uses whichever
					// level is at the head at that moment.
					if (StaticBeen.GetSceneList()[i] == person[j].status.scene[StaticBeen.GetTime()].scene && person[j].status.uwasa == null && person[j].status.believeLv <= uwasaLv[0])
					{
						person[j].status.uwasa = uwasaList[0];
						person[j].status.uwasaLv = uwasaLv[0];

						Uwasa saveU = uwasaList[0];
						int saveLv = uwasaLv[0];

						for (int l = 0; l < uwasaList.Count - 1; ++l)
						{
							uwasaList[l] = uwasaList[l + 1];
							uwasaLv[l] = uwasaLv[l + 1];
						}

						uwasaList[uwasaList.Count - 1] = saveU;
						uwasaLv[uwasaList.Count - 1] = saveLv;

						try
						{
							// A person who just received an uwasa also sets the flow switch.
							if (!person[j].status.uwasa.Equals(null))
							{
								StaticBeen.SetFlowSw(true);
							}
						}
						catch (System.Exception) { }
					}
				}
			}

			//噂の状態を回答者へ反映する処理
			if (StaticBeen.GetFlowSw())
			{
				StaticBeen.SetDamageSw(true);
				player.GetComponent<Rigidbody>().velocity = Vector3.zero;
				player.GetComponent<Rigidbody>().useGravity = false;
				player.GetComponent<CapsuleCollider>().enabled = false;
				player.GetComponent<CameraPos>().enabled = false;

				// Same freeze, scene load and polling as PersonDestroy, here keyed on the flow
				// switch.
				SceneManager.LoadScene(StaticBeen.GetSceneList()[i]);

				can.transform.FindChild("Skip").GetComponent<Text>().enabled = true;
				//ゲームをクリックするまで制止させる
				while (StaticBeen.GetFlowSw())
					yield return new WaitForSeconds(0.1f);
				yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(FadeOut2());
			}
		}

		yield return null;
	}

	/// <summary>
	/// For each scene, finds the uwasa held by more than half of today's persons and, when a usya
	/// is scheduled there today, applies that uwasa's level as damage to the shared HP slider. The
	/// coroutine ends at once if that uwasa is null or equals any usya's uwasa field.
	/// </summary>
	private IEnumerator UsyaSpread()
	{
		//シーンごとに回数分まわす
		for (int i = 0; i < StaticBeen.GetSceneList().Length; ++i)
		{
			//Listのインスタンス化
			int[] count = new int[StaticBeen.GetUwasas().Length];
			// Unlike the person passes, these level sums are not capped by limitLv.
			int[] uwasaLv = new int[StaticBeen.GetUwasas().Length];
			int personCount = 0;

			//初期化
			for (int j = 0; j < StaticBeen.GetUwasas().Length; ++j)
			{
				count[j] = 0;
				uwasaLv[j] = 0;
			}

			//噂の状態を決定する処理(同じシーンにいて、同じ噂を信じている回答者の人数を調べる）
			for (int j = 0; j < person.Length; ++j)
			{
				if (StaticBeen.GetSceneList()[i] == person[j].status.scene[StaticBeen.GetTime()].scene)
				{
					++personCount;

					for (int k = 0; k < StaticBeen.GetUwasas().Length; ++k)
					{
						if (person[j].status.uwasa == StaticBeen.GetUwasas()[k])
						{
							++count[k];
							uwasaLv[k] += person[j].status.uwasaLv;
						}
					}
				}
			}

			//Listをコピーする
			List<Uwasa> uwasaList = new List<Uwasa>();
			uwasaList.AddRange(StaticBeen.GetUwasas());

			for (int j = 0; j < count.Length; ++j)
			{
				for (int k = j + 1; k < count.Length; ++k)
				{
					//ソートする
					if (count[j] < count[k])
					{
						int saveC = count[j];
						int saveLv = uwasaLv[j];
						Uwasa saveU = uwasaList[j];

						count[j] = count[k];
						count[k] = saveC;

						uwasaList[j] = uwasaList[k];
						uwasaList[k] = saveU;

						uwasaLv[j] = uwasaLv[k];
						uwasaLv[k] = saveLv;
					}
				}
			}

			//配置決定
			for (int j = 0; j < usya.Length; ++j)
			{
				// Needs both a usya scheduled in scene i today and a majority; zero-count uwasa
				// are not pruned here, but a majority implies count[0] is at least 1.
				if (StaticBeen.GetSceneList()[i] == usya[j].status.scene[StaticBeen.GetTime()].scene && count[0] > personCount / 2)
				{
					try
					{
						if (uwasaList[0].Equals(null))
						{
							yield break;
						}
					}
					catch (System.NullReferenceException)
					{
						yield break;
					}

					foreach (Usya u in usya)
					{
						if (u.uwasa == uwasaList[0])
						{
							yield break;
						}
					}

					// Tells WaitSpread to skip the usya events for this day.
					usyaFlowSw = true;

					StaticBeen.SetUsyaFlowUwasa(uwasaList[0]);
					StaticBeen.SetDamageSw(true);
					StaticBeen.SetUsyaFlowSw(true);
					player.GetComponent<Rigidbody>().velocity = Vector3.zero;
					player.GetComponent<Rigidbody>().useGravity = false;
					player.GetComponent<CapsuleCollider>().enabled = false;
					player.GetComponent<CameraPos>().enabled = false;
					SceneManager.LoadScene(StaticBeen.GetSceneList()[i]);
					// Once the usya flow switch clears, each Uwasa-tagged object refreshes its
					// text and the ones showing the uwasa just used are destroyed.
					while (StaticBeen.GetUsyaFlowSw())
						yield return new WaitForSeconds(0.1f);

					GameObject[] _uwasaS = GameObject.FindGameObjectsWithTag("Uwasa");
					for (int h = 0; h < _uwasaS.Length; ++h)
					{
						_uwasaS[h].transform.FindChild("Image").GetComponent<UwasaImage>().UpdateText();
						if (_uwasaS[h].transform.FindChild("Image").GetComponent<UwasaImage>().uwasa == uwasaList[0])
						{
							Destroy(_uwasaS[h].gameObject);
						}
					}

					usya[j].status.uwasa = uwasaList[0];

					if (rateSw)
					{
						// Damage for this hit; without rateSw it is the summed level itself, e.g.
						// 5 believers' total of 5 deals 5.
						usya[j].status.uwasaLv = (int)(uwasaLv[0] * (1 + count[0] * rate));
					}
					else
					{
						usya[j].status.uwasaLv = uwasaLv[0];

					}
					// The HP text mirrors the slider value after the subtraction.
					can.transform.FindChild("Slider").gameObject.GetComponent<Slider>().value -= usya[j].status.uwasaLv;
					can.transform.FindChild("Hp").gameObject.GetComponent<Text>().text = can.transform.FindChild("Slider").gameObject.GetComponent<Slider>().value.ToString();

					//フラッシュ終了
					StaticBeen.GetUsya().GetComponent<Animator>().SetBool("Damage", true);
					StaticBeen.GetUsya().GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/hit03");
					StaticBeen.GetUsya().GetComponent<AudioSource>().Play();
					StaticBeen.GetUsya().transform.FindChild("Hud").FindChild("Damage").GetComponent<TextMesh>().text = usya[j].status.uwasaLv.ToString();
					StaticBeen.GetUsya().transform.FindChild("Hud").FindChild("Damage").GetComponent<TextMesh>().color = new Color(195.0f, 0.0f, 0.0f, 1.0f);
					yield return new WaitForSeconds(0.1f);
					StaticBeen.GetUsya().GetComponent<Animator>().SetBool("Damage", false);

					// Every person holding the usya's uwasa loses it and its level; persons with
					// no uwasa throw NullReferenceException on Equals and are skipped by the
					// catch.
					foreach (Person p in person)
					{
						try
						{
							if (p.status.uwasa.Equals(usya[j].status.uwasa))
							{
								p.status.uwasa = null;
								p.status.uwasaLv = 0;
							}
						}
						catch (System.NullReferenceException) { }
					}
					yield return new WaitForSeconds(1);
					yield return StartCoroutine(FadeOut2());
					// UsyaDead ends the stage if HP is now at or below zero; otherwise, with no
					// Uwasa-tagged objects left, GameOver runs.
					yield return StartCoroutine(UsyaDead(usya[j]));

					GameObject[] _uwasaS2 = GameObject.FindGameObjectsWithTag("Uwasa");
					if (_uwasaS2.Length <= 0)
					{
						//ゲームオーバー               
						yield return StartCoroutine(GameOver());
					}

				}
			}
		}

		yield return null;
	}


	/// <summary>
	/// iTween oncomplete for FadeOut2; clearing completeSw releases its wait loop.
	/// </summary>
	private void OnCompleteDamage()
	{
		completeSw = false;
	}

	/// <summary>
	/// Starts the day transition: the damage switch blocks input, the player is frozen, and
	/// FadeOut's completion starts WaitSpread.
	/// </summary>
	private void TimeElapsed()
	{
		StaticBeen.SetDamageSw(true);
		player.GetComponent<Control>().enabled = false;
		player.GetComponent<Animator>().enabled = false;
		player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		FadeOut();
	}

	//フェードの実行
	private void UpdateColor(float alpha)
	{
		// iTween onUpdate target: sets the full-screen Panel to black with the tweened alpha, from
		// 0 (clear) to 1 (opaque).
		can.transform.FindChild("Panel").gameObject.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
	}



	/// <summary>
	/// Keeps the running WaitSpread in waitSpread so GameOver and UsyaDead can stop it by
	/// reference.
	/// </summary>
	void OnComplete()
	{
		StartCoroutine(waitSpread = WaitSpread());
	}

	/// <summary>
	/// Day order: usya damage, usya events (only when no usya damage happened), destroy pass,
	/// spread pass, then the day advances. The scene active at the start is saved and reloaded
	/// afterwards because each pass loads other scenes.
	/// </summary>
	IEnumerator WaitSpread()
	{

		// The scene-move count restarts for the new day.
		StaticBeen.SetCount(0);

		StaticBeen.SetDamageSw(true);
		saveActive = SceneManager.GetActiveScene().name;
		usyaFlowSw = false;

		//噂の力の調整
		yield return StartCoroutine(UsyaSpread());

		if (!usyaFlowSw)
		{
			for (int i = 0; i < usya.Length; ++i)
			{
				yield return StartCoroutine(Events(i, usya[i].selectEvent));
			}
		}

		yield return StartCoroutine(PersonDestroy());
		yield return StartCoroutine(PersonSpread());

		SetTime(StaticBeen.GetTime() + 1);

		can.transform.FindChild("Skip").GetComponent<Text>().enabled = false;
		// When the advanced day reaches endTime (e.g. endTime 7, time now 7) the game ends;
		// otherwise control returns to the player.
		if (endTime - StaticBeen.GetTime() == 0)
		{
			//ゲームオーバー
			yield return StartCoroutine(GameOver());
		}
		else
		{
			// Clearing the damage switch lets Update accept Action and Menu again.
			StaticBeen.SetDamageSw(false);
			//シーン移動
			SceneManager.LoadScene(saveActive);

			//噂の力の配置決定
			UpdatePerson();

			// Fades the panel from its current alpha back to clear over 0.1 s.
			FadeIn(0.1f);

			//操作へ戻す
			player.GetComponent<Control>().enabled = true;
			player.GetComponent<Animator>().enabled = true;
		}

		yield return null;
	}

	/// <summary>
	/// Stops the running WaitSpread so it does not go on to the next day while this screen waits
	/// for a key.
	/// </summary>
	IEnumerator GameOver()
	{
		StopCoroutine(waitSpread);

		//処理を止める
		can.GetComponent<Dont_Scene>().gameOver.SetActive(true);
		yield return new WaitForSeconds(1);

		can.transform.FindChild("Any").GetComponent<Text>().enabled = true;
		submitSw = true;

		//はいを押すまでまうｲく処理を止める
		while (submitSw)
			yield return new WaitForSeconds(0.1f);

		yield return new WaitForSeconds(0.5f);

		//初期化処理
		SceneManager.LoadScene(1);
		// Reset for a new session: the player, canvas and this object are destroyed, time and use
		// count return to 0, and the start switch is set so the next Start runs full setup.
		Destroy(player);
		Destroy(can);
		StaticBeen.SetDamageSw(false);
		StaticBeen.SetStartSw(true);
		StaticBeen.SetUwasaUseCount(0);
		StaticBeen.SetTime(0);
		Destroy(gameObject);
		yield return null;
	}

	/// <summary>
	/// フェードの処理
	/// </summary>
	private void FadeIn(float time)
	{
		// Tweens from the Panel's current alpha to 0, calling UpdateColor each step, with no
		// completion callback.
		iTween.ValueTo(gameObject, iTween.Hash("from",
									  can.transform.FindChild("Panel").gameObject.GetComponent<Image>().color.a,
									 "to", 0,
									 "time", time,
									 "onUpdate", "UpdateColor"));

	}

	private void FadeOut()
	{
		// Fades to opaque in 0.1 s, then calls OnComplete on this object, which starts WaitSpread;
		// this is how TimeElapsed enters the day cycle.
		iTween.ValueTo(gameObject, iTween.Hash("from",
									  can.transform.FindChild("Panel").gameObject.GetComponent<Image>().color.a,
									 "to", 1,
									 "time", 0.1f,
									 "onUpdate", "UpdateColor",
									 "oncomplete", "OnComplete",
									 "oncompletetarget", gameObject));
	}

	IEnumerator FadeOut2()
	{
		// completeSw is set before the tween starts, so the wait below cannot pass until
		// OnCompleteDamage clears it.
		completeSw = true;
		iTween.ValueTo(gameObject, iTween.Hash("from",
									  can.transform.FindChild("Panel").gameObject.GetComponent<Image>().color.a,
									 "to", 1,
									 "time", 0.1f,
									 "onUpdate", "UpdateColor",
									 "oncomplete", "OnCompleteDamage",
									 "oncompletetarget", gameObject));
		while (completeSw)
		{
			yield return new WaitForSeconds(0.01f);
		}
		yield return null;
	}

	public GameObject GetCanvas()
	{
		return can;
	}

	/// <summary>
	/// Runs the event chosen by num for usya usyaNum. Each active case needs persons sharing the
	/// usya's scene today, passes the usya's uwasa, its level and a random person's name through
	/// StaticBeen, loads that scene, and polls until the event id returns to 0. Case 0 only sets
	/// the id to 0.
	/// </summary>
	public IEnumerator Events(int usyaNum, int num)
	{
		can.transform.FindChild("Skip").GetComponent<Text>().enabled = true;
		StaticBeen.DestroyPersonName();
		switch (num)
		{
			case 0:
				StaticBeen.SetEventId(0);
				break;
			case 1:
				// Case 1 runs only on odd days such as 1, 3 and 5; day 0 fails both tests.
				if (StaticBeen.GetTime() != 0 && StaticBeen.GetTime() % 2 == 1)
				{
					List<Person> personStocks = new List<Person>();
					for (int i = 0; i < person.Length; ++i)
					{
						if (usya[usyaNum].status.scene[StaticBeen.GetTime()].scene == person[i].status.scene[StaticBeen.GetTime()].scene)
						{
							personStocks.Add(person[i]);
						}
					}
					if (personStocks.Count != 0)
					{
						int personRnd = Random.Range(0, personStocks.Count);

						StaticBeen.SetUsyaFlowUwasa(usya[usyaNum].uwasa);
						StaticBeen.SetUsyaFlowUwasaLv(usya[usyaNum].uwasaLv);
						StaticBeen.SetPersonName(personStocks[personRnd].status.name);

						StaticBeen.SetEventId(1);

						StaticBeen.SetDamageSw(true);
						saveActive = SceneManager.GetActiveScene().name;
						SceneManager.LoadScene(usya[usyaNum].status.scene[StaticBeen.GetTime()].scene);
						while (StaticBeen.GetEventId() != 0)
							yield return new WaitForSeconds(0.1f);

						yield return new WaitForSeconds(0.5f);
						yield return StartCoroutine(FadeOut2());
					}
				}
				break;
			case 2:
				List<Person> personStocks2 = new List<Person>();
				for (int i = 0; i < person.Length; ++i)
				{
					// Case 2 takes only persons whose status.sex is true.
					if (usya[usyaNum].status.scene[StaticBeen.GetTime()].scene == person[i].status.scene[StaticBeen.GetTime()].scene && person[i].status.sex.Equals(true))
					{
						personStocks2.Add(person[i]);
					}
				}
				if (personStocks2.Count != 0)
				{
					StaticBeen.SetEventId(2);

					StaticBeen.SetDamageSw(true);
					StaticBeen.SetUsyaFlowUwasa(usya[usyaNum].uwasa);
					StaticBeen.SetUsyaFlowUwasaLv(usya[usyaNum].uwasaLv);
					int personRnd = Random.Range(0, personStocks2.Count);
					StaticBeen.SetPersonName(personStocks2[personRnd].status.name);
					saveActive = SceneManager.GetActiveScene().name;
					SceneManager.LoadScene(usya[usyaNum].status.scene[StaticBeen.GetTime()].scene);
					while (StaticBeen.GetEventId() != 0)
						yield return new WaitForSeconds(0.1f);

					yield return new WaitForSeconds(0.5f);
					yield return StartCoroutine(FadeOut2());
				}
				break;
			case 3:
				List<Person> personStocks3 = new List<Person>();
				for (int i = 0; i < person.Length; ++i)
				{
					if (usya[usyaNum].status.scene[StaticBeen.GetTime()].scene == person[i].status.scene[StaticBeen.GetTime()].scene)
					{
						personStocks3.Add(person[i]);
					}
				}
				if (personStocks3.Count != 0)
				{
					StaticBeen.SetEventId(3);

					StaticBeen.SetDamageSw(true);
					StaticBeen.SetUsyaFlowUwasa(usya[usyaNum].uwasa);
					StaticBeen.SetUsyaFlowUwasaLv(usya[usyaNum].uwasaLv);
					int personRnd = Random.Range(0, personStocks3.Count);
					StaticBeen.SetPersonName(personStocks3[personRnd].status.name);
					saveActive = SceneManager.GetActiveScene().name;
					SceneManager.LoadScene(usya[usyaNum].status.scene[StaticBeen.GetTime()].scene);
					while (StaticBeen.GetEventId() != 0)
						yield return new WaitForSeconds(0.1f);

					yield return new WaitForSeconds(0.5f);
					yield return StartCoroutine(FadeOut2());
				}
				break;
			case 4:
				List<Person> personStocks4 = new List<Person>();
				for (int i = 0; i < person.Length; ++i)
				{
					if (usya[usyaNum].status.scene[StaticBeen.GetTime()].scene == person[i].status.scene[StaticBeen.GetTime()].scene)
					{
						personStocks4.Add(person[i]);
					}
				}
				if (personStocks4.Count != 0)
				{
					StaticBeen.SetEventId(4);

					StaticBeen.SetDamageSw(true);
					StaticBeen.SetUsyaFlowUwasa(usya[usyaNum].uwasa);
					StaticBeen.SetUsyaFlowUwasaLv(usya[usyaNum].uwasaLv);
					int personRnd = Random.Range(0, personStocks4.Count);
					// Case 4 sends a first name, waits one second, then, when at least two
					// candidates exist, redraws until the index differs and sends a second name.
					int saveRnd = personRnd;
					StaticBeen.SetPersonName(personStocks4[personRnd].status.name);

					yield return new WaitForSeconds(1);
					if (personStocks4.Count >= 2)
					{
						personRnd = Random.Range(0, personStocks4.Count);
						while (saveRnd == personRnd)
							personRnd = Random.Range(0, personStocks4.Count);
						StaticBeen.SetPersonName(personStocks4[personRnd].status.name);
					}
					saveActive = SceneManager.GetActiveScene().name;
					SceneManager.LoadScene(usya[usyaNum].status.scene[StaticBeen.GetTime()].scene);
					while (StaticBeen.GetEventId() != 0)
						yield return new WaitForSeconds(0.1f);

					yield return new WaitForSeconds(0.5f);
					yield return StartCoroutine(FadeOut2());
				}
				break;
		}

		yield return null;
	}

	//倒したのWAIT
	IEnumerator EndWait()
	{
		// Shows the End picture and waits for a key the same way the intro does, with the prompt
		// after one second.
		can.transform.FindChild("End").GetComponent<Image>().enabled = true;
		can.transform.FindChild("End").FindChild("Image").GetComponent<Image>().enabled = true;
		yield return new WaitForSeconds(1);

		can.transform.FindChild("Any").GetComponent<Text>().enabled = true;
		pictureSw = true;
		while (pictureSw)
			yield return new WaitForSeconds(0.1f);

		can.transform.FindChild("End").GetComponent<Image>().enabled = false;
		can.transform.FindChild("End").FindChild("Image").GetComponent<Image>().enabled = false;
		can.transform.FindChild("Any").GetComponent<Text>().enabled = false;
		yield return null;
	}


	/// <summary>
	/// Runs only when the HP slider is at or below zero: it stops WaitSpread, shows the End
	/// picture, records the stage win, scores days and uwasa use, adds the sum to experience and
	/// animates the level bar, then resets.
	/// </summary>
	private IEnumerator UsyaDead(Usya usya)
	{
		//力士の体力が0以下だったら
		if (can.transform.FindChild("Slider").gameObject.GetComponent<Slider>().value <= 0)
		{
			//フラグの処理
			StopCoroutine(waitSpread);//噂が広がる処理制止
			yield return StartCoroutine(EndWait());

			//何勝目か記録する


			if (can.name.Substring(0, 6).Equals("Stage1"))
			{
				// The stage is read from the first six characters of the canvas object's name; a
				// name not starting Stage1 to Stage5 records no win.
				StaticBeen.SetUsya1(true);
			}
			else if (can.name.Substring(0, 6).Equals("Stage2"))
			{
				StaticBeen.SetUsya2(true);
			}
			else if (can.name.Substring(0, 6).Equals("Stage3"))
			{
				StaticBeen.SetUsya3(true);
			}
			else if (can.name.Substring(0, 6).Equals("Stage4"))
			{
				StaticBeen.SetUsya4(true);
			}
			else if (can.name.Substring(0, 6).Equals("Stage5"))
			{
				StaticBeen.SetUsya5(true);
			}

			can.GetComponent<Dont_Scene>().gameClear.SetActive(true);
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Lv").GetComponent<Text>().text = StaticBeen.GetPlayerLv().ToString();
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().maxValue = StaticBeen.GetPlayerMaxExp();
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value = StaticBeen.GetPlayerExp();
			//①日数の点数を表示
			yield return new WaitForSeconds(1);
			int sum = 0;
			// The label shows days remaining, while the rank below is based on days elapsed.
			int timeScore = endTime - StaticBeen.GetTime();

			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Nissu").FindChild("nissu").GetComponent<Text>().text = (timeScore).ToString();
			player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select01");
			player.GetComponent<AudioSource>().Play();

			int pt = 0;
			string rank = "D";
			Color32 color = new Color32(0, 0, 0, 0);
			// Day rank by elapsed time: below 3 is S, then A, B, C and D for 3, 4, 5 and 6, and E
			// from 7. Points use integer fifths, so with 100: S 120, A 100, B 80, C 60, D 40, E
			// 20; with 99, B gives 99 / 5 * 4 = 76.
			if (StaticBeen.GetTime() < 3)
			{
				rank = "S";
				pt = maxNissuRank + maxNissuRank / 5;
				color = new Color32(255, 255, 127, 255);
			}
			else if (StaticBeen.GetTime() < 4)
			{
				rank = "A";
				pt = maxNissuRank;
				color = new Color32(255, 127, 127, 255);
			}
			else if (StaticBeen.GetTime() < 5)
			{
				rank = "B";
				pt = maxNissuRank / 5 * 4;
				color = new Color32(127, 127, 255, 255);
			}
			else if (StaticBeen.GetTime() < 6)
			{
				rank = "C";
				pt = maxNissuRank / 5 * 3;
				color = new Color32(255, 191, 127, 255);
			}
			else if (StaticBeen.GetTime() < 7)
			{
				rank = "D";
				pt = maxNissuRank / 5 * 2;
				color = new Color32(127, 255, 127, 255);
			}
			else
			{
				rank = "E";
				pt = maxNissuRank / 5;
				color = new Color32(191, 127, 255, 255);
			}
			yield return new WaitForSeconds(0.5f);
			sum += pt;
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Nissu").FindChild("pt").GetComponent<Text>().text = (pt + "pt");
			player.GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(1);
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Nissu").FindChild("rank").GetComponent<Text>().color = color;
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Nissu").FindChild("rank").GetComponent<Text>().text = (rank);
			player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/pickup03");
			player.GetComponent<AudioSource>().Play();

			//②噂の使用回数を表示

			yield return new WaitForSeconds(1);
			timeScore = StaticBeen.GetUwasaUseCount();
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Uwasa").FindChild("uwasa").GetComponent<Text>().text = (timeScore).ToString();
			player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select01");
			player.GetComponent<AudioSource>().Play();

			pt = 0;
			rank = "D";
			// Use-count limits scale with the number of scenes: with 4 scenes, up to 12 uses is S,
			// 20 A, 28 B, 36 C, 44 D, and more is E.
			if (StaticBeen.GetUwasaUseCount() <= 3 * StaticBeen.GetSceneList().Length)
			{
				rank = "S";
				pt = maxUwasaRank + maxUwasaRank / 5;
				color = new Color32(255, 255, 127, 255);
			}
			else if (StaticBeen.GetUwasaUseCount() <= 5 * StaticBeen.GetSceneList().Length)
			{
				rank = "A";
				pt = maxUwasaRank;
				color = new Color32(255, 127, 127, 255);
			}
			else if (StaticBeen.GetUwasaUseCount() <= 7 * StaticBeen.GetSceneList().Length)
			{
				rank = "B";
				pt = maxUwasaRank / 5 * 4;
				color = new Color32(127, 127, 255, 255);
			}
			else if (StaticBeen.GetUwasaUseCount() <= 9 * StaticBeen.GetSceneList().Length)
			{
				rank = "C";
				pt = maxUwasaRank / 5 * 3;
				color = new Color32(255, 191, 127, 255);
			}
			else if (StaticBeen.GetUwasaUseCount() <= 11 * StaticBeen.GetSceneList().Length)
			{
				rank = "D";
				pt = maxUwasaRank / 5 * 2;
				color = new Color32(127, 255, 127, 255);
			}
			else
			{
				rank = "E";
				pt = maxUwasaRank / 5;
				color = new Color32(191, 127, 255, 255);
			}
			yield return new WaitForSeconds(0.5f);
			sum += pt;
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Uwasa").FindChild("pt").GetComponent<Text>().text = (pt + "pt");
			player.GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(1);
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Uwasa").FindChild("rank").GetComponent<Text>().color = color;
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Uwasa").FindChild("rank").GetComponent<Text>().text = (rank);
			player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/pickup03");
			player.GetComponent<AudioSource>().Play();

			//③トータルを表示
			yield return new WaitForSeconds(1);
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Score").FindChild("pt").GetComponent<Text>().text = (sum + "pt");
			player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select01");
			player.GetComponent<AudioSource>().Play();

			rank = "D";

			// The total rank compares the sum with the same fractions of both maxima combined;
			// with 100 and 100 the limits are S 240, A 200, B 160, C 120, D 80, and below that E.
			if (maxNissuRank + maxUwasaRank + (maxNissuRank + maxUwasaRank) / 5 <= sum)
			{
				rank = "S";
				color = new Color32(255, 255, 127, 255);
			}
			else if (maxNissuRank + maxUwasaRank <= sum)
			{
				rank = "A";
				color = new Color32(255, 127, 127, 255);
			}
			else if ((maxNissuRank + maxUwasaRank) / 5 * 4 <= sum)
			{
				rank = "B";
				color = new Color32(127, 127, 255, 255);
			}
			else if ((maxNissuRank + maxUwasaRank) / 5 * 3 <= sum)
			{
				rank = "C";
				color = new Color32(255, 191, 127, 255);
			}
			else if ((maxNissuRank + maxUwasaRank) / 5 * 2 <= sum)
			{
				rank = "D";
				color = new Color32(127, 255, 127, 255);
			}
			else
			{
				rank = "E";
				color = new Color32(191, 127, 255, 255);
			}

			//経験値に加算
			StaticBeen.SetPlayerExp(StaticBeen.GetPlayerExp() + sum);

			// By this point experience already includes sum; the bar animates toward it below.
			yield return new WaitForSeconds(1);
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Score").FindChild("rank").GetComponent<Text>().color = color;
			can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Score").FindChild("rank").GetComponent<Text>().text = (rank);
			player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/pickup03");
			player.GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(1);

			//経験値バー
			if (StaticBeen.GetPlayerExp() >= StaticBeen.GetPlayerMaxExp())
			{
				// If the new total fills the bar, it tweens to the max and levels up in
				// OnCompleteExp; otherwise it tweens to the total and finishes in OnCompleteExp2.
				iTween.ValueTo(gameObject, iTween.Hash("from",
										  can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value,
										 "to", StaticBeen.GetPlayerMaxExp(),
										 "time", 1,
										 "onUpdate", "UpdateExp",
										 "oncomplete", "OnCompleteExp",
										 "oncompletetarget", gameObject));
			}
			else
			{
				iTween.ValueTo(gameObject, iTween.Hash("from",
										  can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value,
										 "to", StaticBeen.GetPlayerExp(),
										 "time", 1,
										 "onUpdate", "UpdateExp",
										 "oncomplete", "OnCompleteExp2",
										 "oncompletetarget", gameObject));
			}
			// completeExpSw is set after the tween starts; the tween's callbacks clear it to
			// release this wait.
			completeExpSw = true;
			while (completeExpSw)
				yield return new WaitForSeconds(0.1f);
			yield return new WaitForSeconds(1);

			can.transform.FindChild("Any").GetComponent<Text>().enabled = true;
			submitSw = true;

			//４終わりの処理
			while (submitSw)
				yield return new WaitForSeconds(0.1f);
			//１ステージ毎にbool配列に対応した値を入れる
			if (StaticBeen.GetUsya1() && StaticBeen.GetUsya2() && StaticBeen.GetUsya3() && StaticBeen.GetUsya4() && StaticBeen.GetUsya5())
			{
				// The ending runs only after all five stage wins; GameClearWait does its own reset
				// and loads build index 0.
				yield return StartCoroutine(GameClearWait());
			}

			yield return new WaitForSeconds(0.5f);
			SceneManager.LoadScene(1);
			// Same reset as GameOver after reloading build index 1.
			Destroy(player);
			Destroy(can);
			StaticBeen.SetDamageSw(false);
			StaticBeen.SetStartSw(true);
			StaticBeen.SetUwasaUseCount(0);
			StaticBeen.SetTime(0);
			Destroy(gameObject);
		}
	}

	IEnumerator GameClearWait()
	{
		// Stops this object's own AudioSource, shows the GameEnd picture until a key is pressed,
		// shows the GameEnd text for ten seconds, then resets as GameOver does.
		GetComponent<AudioSource>().Stop();
		can.transform.FindChild("GameEnd").GetComponent<Image>().enabled = true;
		can.transform.FindChild("GameEnd").FindChild("Image").GetComponent<Image>().enabled = true;
		yield return new WaitForSeconds(1);

		can.transform.FindChild("Any").GetComponent<Text>().enabled = true;
		pictureSw = true;
		while (pictureSw)
			yield return new WaitForSeconds(0.1f);

		can.transform.FindChild("Any").GetComponent<Text>().enabled = false;
		can.transform.FindChild("GameEnd").FindChild("Image").GetComponent<Image>().enabled = false;
		can.transform.FindChild("GameEnd").FindChild("Text").GetComponent<Text>().enabled = true;
		yield return new WaitForSeconds(10);
		SceneManager.LoadScene(0);
		Destroy(player);
		Destroy(can);
		StaticBeen.SetDamageSw(false);
		StaticBeen.SetStartSw(true);
		StaticBeen.SetUwasaUseCount(0);
		StaticBeen.SetTime(0);
		Destroy(gameObject);
	}

	private void UpdateExp(float exp)
	{
		// iTween onUpdate target for the experience bar on the clear screen.
		can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value = exp;
	}

	private void OnCompleteExp()
	{
		// Level-up: the bar goes to 0, experience drops by the old max, the max doubles, and
		// another tween runs while experience still fills the bar. Example: exp 250 and max 100
		// give level + 1, exp 150 and max 200, then a tween to 150 ending in OnCompleteExp2.
		player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/poka03");
		player.GetComponent<AudioSource>().Play();

		StaticBeen.SetPlayerLv(StaticBeen.GetPlayerLv() + 1);
		can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Lv").GetComponent<Text>().text = StaticBeen.GetPlayerLv().ToString();
		can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value = 0;
		StaticBeen.SetPlayerExp(StaticBeen.GetPlayerExp() - StaticBeen.GetPlayerMaxExp());
		StaticBeen.SetPlayerMaxExp(StaticBeen.GetPlayerMaxExp() * 2);
		can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().maxValue = StaticBeen.GetPlayerMaxExp();
		if (StaticBeen.GetPlayerExp() >= StaticBeen.GetPlayerMaxExp())
		{
			iTween.ValueTo(gameObject, iTween.Hash("from",
									  can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value,
									 "to", StaticBeen.GetPlayerMaxExp(),
									 "time", 1,
									 "onUpdate", "UpdateExp",
									 "oncomplete", "OnCompleteExp",
									 "oncompletetarget", gameObject));
		}
		else
		{
			if (StaticBeen.GetPlayerExp() != 0)
			{
				iTween.ValueTo(gameObject, iTween.Hash("from",
									  can.GetComponent<Dont_Scene>().gameClear.transform.FindChild("Stats").FindChild("Slider").GetComponent<Slider>().value,
									 "to", StaticBeen.GetPlayerExp(),
									 "time", 1,
									 "onUpdate", "UpdateExp",
									 "oncomplete", "OnCompleteExp2",
									 "oncompletetarget", gameObject));
			}
			else
			{
				// When experience ends at exactly zero no tween remains, so the wait flag is
				// cleared here.
				completeExpSw = false;
			}

		}
	}

	private void OnCompleteExp2()
	{
		// Releases UsyaDead's wait on the experience bar.
		completeExpSw = false;
	}
}
