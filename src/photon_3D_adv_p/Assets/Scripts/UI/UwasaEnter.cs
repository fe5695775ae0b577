/*
 * Handles one uwasa entry chosen during a conversation; UwasaFlow sets target before any of this
 * runs. TimePlus opens the speak panel with the player label and the uwasa text, and Waiting polls
 * StaticBeen's speak switch every 0.1 s until it turns false. After that it clears the window,
 * tweens the camera back to size 8, adds to the uwasa use count and refreshes the level label.
 * When the tween ends, OnComplete returns control to the player, refreshes people, marks majority
 * holders and destroys the entry if hand is 0 or below.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class UwasaEnter : MonoBehaviour {
    /// <summary>
    /// 渡されるUwasaImageのUwasaの人
    /// </summary>
    public GameObject target;
    /// <summary>
    /// システム情報取得用
    /// </summary>
    private Player system;
    /// <summary>
    /// プレイヤー情報取得用
    /// </summary>
    private GameObject player;

    /// <summary>
    /// 手持ちの情報用
    /// </summary>
    public int hand = 99999;

    // Use this for initialization
    void Start()
    {
        system = GameObject.Find("System").GetComponent<Player>();
        // Needs a Player-tagged object to exist when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetTarget(GameObject target)
    {
        this.target = target;
    }

    /// <summary>
    /// テキストを表示させた状態で次へ
    /// </summary>
    public void TimePlus()
    {
        // SpeakWindowTrue first clears any open window; the Text and TextController are then
        // enabled at once, without waiting for a zoom.
        SpeakWindowTrue();
        system.GetCanvas().transform.FindChild("SpeakPanel").FindChild("Text").GetComponent<Text>().enabled = true;
        system.GetCanvas().transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>().enabled = true;

        StartCoroutine(Waiting());
    }

    /// <summary>
    /// 会話終了まで待つ
    /// </summary>
    /// <returns></returns>
    IEnumerator Waiting()
    {
        // The switch is raised here and must be lowered by other code before anything below runs;
        // until then the loop checks every 0.1 s.
        StaticBeen.SetSpeakSw(true);
        while (StaticBeen.GetSpeakSw())
        {
            yield return new WaitForSeconds(0.1f);
        }

        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/laser07");
        GetComponent<AudioSource>().Play();

        system.GetCanvas().transform.FindChild("SpeakPanel")
                .GetComponent<SpeakDelete>().WindowDelete();
        // Restoring player control happens in this tween's OnComplete, not in this coroutine.
        SizeChage();

        //噂を使った回数を加算する
        StaticBeen.SetUwasaUseCount(StaticBeen.GetUwasaUseCount() + 1);
        // Refreshes the Lv label on the Image child after the use count changes.
        transform.FindChild("Image").GetComponent<UwasaImage>().UpdateText();
    }

    public void SizeChage()
    {
        // Tweens the main camera from its current size to 8 in 0.01 s, undoing UwasaFlow's zoom to
        // 5.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", Camera.main.orthographicSize,
            "to", 8,
            "time", 0.01,
            "onUpdate", "UpdateSize",
            "oncomplete", "OnComplete",
            "oncompletetarget", gameObject
            ));
    }

    void UpdateSize(float newSize)
    {
        Camera.main.orthographicSize = newSize;
    }

    void OnComplete()
    {
        PlayerTrue();

        system.UpdatePerson();

        //多数派の噂の計算
        DestroyUwasaCal();

        // The destroy comes last, after control has been returned and majorities recalculated.
        if (hand <= 0) Destroy(gameObject);
    }

    /// <summary>
    /// プレイヤーの操作を可能にする
    /// </summary>
    public void PlayerTrue()
    {
        player.GetComponent<Control>().enabled = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CameraPos>().enabled = true;
    }

    /// <summary>
    /// 対象と話しをできるようにする
    /// </summary>
    public void SpeakTrue()
    {
        // Turns trigger handling back on for the target's UwasaFlow, which was switched off when
        // the conversation began.
        target.GetComponent<UwasaFlow>().speakSw = true;
    }

    /// <summary>
    /// 目の前の画像(親)を消す
    /// </summary>
    public void DestroyUwasa()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Eventを選択中を解除
    /// </summary>
    public void EventDeSelect()
    {
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// 多数派の噂の計算
    /// </summary>
    public void DestroyUwasaCal()
    {
        // Sorting below reorders this new array, not the one GetUwasas returns.
        Uwasa[] uwasas = new Uwasa[StaticBeen.GetUwasas().Length];
        StaticBeen.GetUwasas().CopyTo(uwasas, 0);

        // count[j] tallies the people whose UwasaFlow person holds uwasas[j].
        int[] count = new int[StaticBeen.GetUwasas().Length];
        for (int i = 0; i < count.Length; i++)
        {
            count[i] = 0;
        }

        for (int i = 0; i < StaticBeen.GetPerson().Count; i++)
        {
            for (int j = 0; j < uwasas.Length; j++)
            {
                try
                {
                    // People without a sotai child or UwasaFlow, and null entries in uwasas, are
                    // skipped by the catch.
                    if (uwasas[j].Equals(StaticBeen.GetPerson()[i].transform.FindChild("sotai").GetComponent<UwasaFlow>().person.status.uwasa)) count[j]++;
                }
                catch (System.NullReferenceException e)
                {
                }
            }
        }

        // Descending exchange sort that swaps counts and uwasas together, so index 0 ends with the
        // largest count and its uwasa.
        for (int i = 0; i < count.Length; i++)
        {
            for (int j = i + 1; j < count.Length; j++)
            {
                if (count[i] < count[j])
                {
                    int save = count[i];
                    Uwasa saveUwasa = uwasas[i];
                    count[i] = count[j];
                    count[j] = save;

                    uwasas[i] = uwasas[j];
                    uwasas[j] = saveUwasa;
                }
            }
        }

        // Needs a strict majority under integer division: with 5 people Count/2 is 2, so 3 holders
        // are needed; with 4 people 3 are needed too. An empty uwasa array throws on count[0].
        if (count[0] > StaticBeen.GetPerson().Count / 2)
        {
            for (int i = 0; i < StaticBeen.GetPerson().Count; i++)
            {
                try
                {
                    if (uwasas[0].Equals(StaticBeen.GetPerson()[i].transform.FindChild("sotai").GetComponent<UwasaFlow>().person.status.uwasa))
                    {
                        // Each holder of the top uwasa gets the huki bubble with a red "!!" text;
                        // bubbles of other people are left as they are.
                        StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").GetComponent<SpriteRenderer>().enabled = true;

                        StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").FindChild("Text")
                            .GetComponent<TextMesh>().text = "!!";
                        StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").FindChild("Text")
                            .GetComponent<TextMesh>().color = Color.red;
                        StaticBeen.GetPerson()[i].transform.FindChild("hukidashi").FindChild("huki").FindChild("Text")
                            .GetComponent<MeshRenderer>().enabled = true;
                    }
                }
                catch (System.NullReferenceException e)
                {
                }
            }

        }
    }

    /// <summary>
    /// 会話表示
    /// </summary>
    void SpeakWindowTrue()
    {
        // Clears any previous window before filling it with the player label and the uwasa text.
        system.GetCanvas().transform.FindChild("SpeakPanel")
                .GetComponent<SpeakDelete>().WindowDelete();
        GameObject canvas = system.GetCanvas();

        canvas.transform.FindChild("SpeakPanel").GetComponent<Image>().enabled = true;
        canvas.transform.FindChild("SpeakPanel").FindChild("NamePanel").GetComponent<Image>().enabled = true;
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().text = "プレイヤー";
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().enabled = true;
        TextController text = canvas.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>();
        text.DeleteText();
        // The uwasa's single text is wrapped in a one-element array for SetText.
        string[] str = { transform.FindChild("Image").GetComponent<UwasaImage>().uwasa.status.text };
        text.SetText(str);
    }
}
