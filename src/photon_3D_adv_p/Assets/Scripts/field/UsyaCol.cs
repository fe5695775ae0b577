/*
 * Lets the player talk to the first entry of system.usya. While speakSw is true, trigger enter and
 * exit track the player through colSave, submitSw and the speak indicator. On Submit with the
 * player's Control enabled, Update locks the player, turns this object toward them, raises
 * StaticBeen's speak switch, fills the speak panel, zooms the camera to 5 and starts SpeakWait.
 * SpeakWait polls the switch every 0.1 s, then returns control, clears the window, refreshes
 * people and sets speakSw false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UsyaCol : MonoBehaviour
{

    /// <summary>
    /// システム取得用
    /// </summary>
    private Player system;

    /// <summary>
    /// プレイヤー取得用
    /// </summary>
    private GameObject player;
    /// <summary>
    /// 会話
    /// </summary>
    bool speakSw;
    /// <summary>
    /// 送信ボタン押下
    /// </summary>
    bool submitSw;

    /// <summary>
    /// 当たり判定保存用
    /// </summary>
    Collider colSave;
    /// <summary>
    /// インスペクタ設定
    /// </summary>
    [SerializeField]
    GameObject speak;
    // Use this for initialization
    void Start()
    {
        system = GameObject.Find("System").GetComponent<Player>();
        try
        {
            player = GameObject.FindGameObjectWithTag("Player").gameObject;
        }
        catch (System.NullReferenceException e)
        {
        }
        // Set true here so the first trigger entry counts; SpeakWait turns it off, and nothing in
        // this class sets it back.
        speakSw = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The Control check stops a new conversation from starting while the player is already
        // locked.
        if (submitSw && colSave.gameObject.tag.Equals("Player") && Input.GetButtonDown("Submit")
            && colSave.GetComponent<Control>().enabled)
        {
            // Reset first so that the next conversation needs a fresh trigger entry.
            submitSw = false;

            // Unlike UwasaFlow, the sound plays from this object's own AudioSource.
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select02");
            GetComponent<AudioSource>().Play();

            player.GetComponent<Control>().enabled = false;
            player.GetComponent<Animator>().enabled = false;
            player.GetComponent<CameraPos>().enabled = false;

            //キャラクターの移動速度を0にする
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            //向きを、話しかけた相手に向ける
            transform.LookAt(colSave.transform);

            // Raised before SpeakWait starts so its loop waits; other code must lower it to end
            // the conversation.
            StaticBeen.SetSpeakSw(true);

            SpeakWindowTrue();

            // Same 0.1 s zoom to size 5 as in UwasaFlow; OnComplete then reveals the text.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", Camera.main.orthographicSize,
                "to", 5,
                "time", 0.1,
                "onUpdate", "UpdateSize",
                "oncomplete", "OnComplete",
                "oncompletetarget", gameObject
                ));

            StartCoroutine(SpeakWait());
        }
    }

    private void OnComplete()
    {
        //切り替え終了後に文字をだす
        system.GetCanvas().transform.FindChild("SpeakPanel").FindChild("Text").GetComponent<Text>().enabled = true;
        system.GetCanvas().transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>().enabled = true;
    }

    IEnumerator SpeakWait()
    {
        while (StaticBeen.GetSpeakSw())
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Control, Animator and CameraPos are re-enabled once the speak switch drops.
        player.GetComponent<Control>().enabled = true;
        player.GetComponent<Animator>().enabled = true;
        player.GetComponent<CameraPos>().enabled = true;
        // Both trigger handlers check speakSw, so after this neither the indicator nor Submit
        // reacts and the conversation is offered only once.
        speakSw = false;
        //会話用窓を消す
        system.GetCanvas().transform.FindChild("SpeakPanel")
                .GetComponent<SpeakDelete>().WindowDelete();

        system.UpdatePerson();
    }

    /// <summary>
    /// オルソグラフィックサイズを変更する
    /// </summary>
    /// <param name="newSize">大きさ</param>
    void UpdateSize(float newSize)
    {
        Camera.main.orthographicSize = newSize;
    }

    void OnTriggerEnter(Collider col)
    {
        if (speakSw && col.gameObject.tag.Equals("Player"))
        {
            //当たり判定保存
            colSave = col;
            //送信ボタン押下を可能とする
            submitSw = true;
            //インジケータ出力
            speak.SetActive(true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (speakSw && col.gameObject.tag.Equals("Player"))
        {
            //当たり判定保存
            colSave = null;
            //送信ボタン押下を不可とする
            submitSw = false;
            //インジケータ非表示
            speak.SetActive(false);
        }
    }

    /// <summary>
    /// 会話表示
    /// </summary>
    void SpeakWindowTrue()
    {
        GameObject canvas = system.GetCanvas();

        canvas.transform.FindChild("SpeakPanel").GetComponent<Image>().enabled = true;
        canvas.transform.FindChild("SpeakPanel").FindChild("NamePanel").GetComponent<Image>().enabled = true;
        // The name and the first text come from system.usya[0], so usya and its texts must both be
        // non-empty.
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().text = system.usya[0].status.name;
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().enabled = true;
        TextController text = canvas.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>();
        text.SetText(system.usya[0].status.texts[0].text);
    }

    /// <summary>
    /// 会話非表示
    /// </summary>
    void SpeakWindowFalse()
    {
        // Hides everything SpeakWindowTrue showed plus the Text label, and disables
        // TextController.
        GameObject canvas = system.GetCanvas();

        canvas.transform.FindChild("SpeakPanel").GetComponent<Image>().enabled = false;
        canvas.transform.FindChild("SpeakPanel").FindChild("Text").GetComponent<Text>().enabled = false;
        canvas.transform.FindChild("SpeakPanel").FindChild("NamePanel").GetComponent<Image>().enabled = false;
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().enabled = false;
        TextController text = canvas.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>();
        text.enabled = false;
    }
}
