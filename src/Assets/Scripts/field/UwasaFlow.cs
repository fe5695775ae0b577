/*
 * Drives one talkable field character. Start caches the System's Player component, the player and
 * the Contents object, shows a sex mark, and draws the character's uwasa image, particle colour
 * and level. While speakSw is true, OnTriggerEnter and OnTriggerExit track whether the player is
 * inside the trigger, keeping the collider in colSave and toggling submitSw and the speak
 * indicator. Update then waits for Submit, opens the speak panel with the person's first text and
 * zooms the camera in with iTween. When Contents has children, it also locks the player and points
 * every Uwasa-tagged UwasaEnter at this character.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UwasaFlow : MonoBehaviour
{

    /// <summary>
    /// Personクラス
    /// </summary>
    public Person person;
    /// <summary>
    /// Refilled from the children of Contents on each conversation; its count decides whether the
    /// player is locked and whether the uwasa entries get a target.
    /// </summary>
    private List<GameObject> content = new List<GameObject>();

    /// <summary>
    /// システム時情報取得用
    /// </summary>
    private Player system;
    /// <summary>
    /// プレイヤー情報取得用
    /// </summary>
    private GameObject player;
    /// <summary>
    /// Content取得用
    /// </summary>
    private GameObject contents;

    /// <summary>
    /// 場所ラベル(子クラス使用)
    /// </summary>
    [SerializeField]
    TextMesh place;

    [SerializeField]
    SpriteRenderer uwasaImage;

    [SerializeField]
    TextMesh uwasaLvDisp;

    [SerializeField]
    TextMesh personName;

    /// <summary>
    /// 会話用evet
    /// </summary>
    public bool speakSw = true;
    /// <summary>
    /// 送信ボタン押下
    /// </summary>
    bool submitSw;
    /// <summary>
    /// 話しかけインジケーター
    /// </summary>
    [SerializeField]
    GameObject speak;
    /// <summary>
    /// 当たり判定保存用
    /// </summary>
    Collider colSave;

    /// <summary>
    /// エフェクト用
    /// </summary>
    [SerializeField]
    ParticleSystem particle;

    /// <summary>
    /// 性別ラベル
    /// </summary>
    [SerializeField]
    TextMesh sex;

    void Start()
    {
        system = GameObject.Find("System").GetComponent<Player>();
        try
        {
            // A missing Player-tagged object makes .gameObject throw; the catch leaves player null
            // and lets Start continue.
            player = GameObject.FindGameObjectWithTag("Player").gameObject;
        }
        catch (System.NullReferenceException e)
        {
        }
        contents = GameObject.FindGameObjectWithTag("Contents").gameObject;
        // A true status.sex selects the red ♀ label, and false selects the blue ♂ label.
        if (person.status.sex)
        {
            sex.text = "♀";
            sex.color = Color.red;
        }
        else
        {
            sex.text = "♂";
            sex.color = Color.blue;
        }
        UpdateUwasa();
    }

    /// <summary>
    /// 名前と噂の表示を更新する
    /// </summary>
    public void UpdateUwasa()
    {
        // Any null along the person.status.uwasa chain ends the update silently, so the name can
        // be set while the image is not.
        try
        {
            personName.text = person.status.name;
            // Uwasa visuals are redrawn only when StaticBeen's flow switch is off and the event id
            // is 0; otherwise only the name changes. UpdateUwasa2 draws without this check.
            if (!StaticBeen.GetFlowSw() && StaticBeen.GetEventId() == 0)
            {
                uwasaImage.sprite = person.status.uwasa.status.image;
                particle.startColor = person.status.uwasa.status.color;
                particle.Play();
                // A level of 0 leaves the previous level text in place; the label is written only
                // for non-zero levels.
                if (person.status.uwasaLv != 0)
                {
                    uwasaLvDisp.text = person.status.uwasaLv + "";
                }
            }
        }
        catch (System.NullReferenceException e)
        {
        }
    }

    /// <summary>
    /// 噂の表示を更新する
    /// </summary>
    public void UpdateUwasa2()
    {
        // Same drawing as UpdateUwasa but without the flow and event checks; UsyaNav calls it a
        // second after making the target follow.
        try
        {
            uwasaImage.sprite = person.status.uwasa.status.image;
            particle.startColor = person.status.uwasa.status.color;
            particle.Play();
            if (person.status.uwasaLv != 0)
            {
                uwasaLvDisp.text = person.status.uwasaLv + "";
            }
        }
        catch (System.NullReferenceException e)
        {
        }
    }

    /// <summary>
    /// 噂の表示を消す
    /// </summary>
    public void UpdateUwasa3()
    {
        // Clears all three uwasa visuals and leaves the name label as it is.
        uwasaImage.sprite = null;
        particle.Stop();
        uwasaLvDisp.text = string.Empty;
    }

    void Update()
    {
        // colSave is set only while the player is inside the trigger. Requiring Control to be
        // enabled stops a press during an open conversation from starting another one.
        if (submitSw && colSave.gameObject.tag.Equals("Player") && Input.GetButtonDown("Submit") 
            && colSave.GetComponent<Control>().enabled)
        {
            // Cleared first so that a later Submit needs a fresh trigger entry.
            submitSw = false;

            // The select sound plays from the player's AudioSource, not from this object.
            player.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Se/select02");
            player.GetComponent<AudioSource>().Play();
            //向きを、話しかけた相手に向ける
            transform.LookAt(colSave.transform);

            // The panel is filled before the zoom starts; its Text and TextController are enabled
            // only in OnComplete, once the tween finishes.
            SpeakWindowTrue();

            // Tweens the camera from its current orthographic size to 5 over 0.1 s and feeds each
            // value to UpdateSize. UwasaEnter.SizeChage later tweens the size back to 8.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", Camera.main.orthographicSize,
                "to", 5,
                "time", 0.1,
                "onUpdate", "UpdateSize",
                "oncomplete", "OnComplete",
                "oncompletetarget", gameObject
                ));

            // Cleared before refilling so the list mirrors the current children of Contents.
            content.Clear();
            foreach (Transform contentTrans in contents.transform)
            {
                content.Add(contentTrans.gameObject);
            }

            // With no children under Contents the panel still opens, but speakSw stays true and
            // the player keeps control.
            if (content.Count != 0)
            {
                speakSw = false;

                GameObject[] _uwasaS = GameObject.FindGameObjectsWithTag("Uwasa");
                foreach (GameObject uwasa in _uwasaS)
                {
                    // Each UwasaEnter learns which character is being talked to, so a chosen uwasa
                    // is applied to this character.
                    uwasa.GetComponent<UwasaEnter>().target = gameObject;
                }

                StartCoroutine(waitA());

                // Player input, animation and camera follow stay off until UwasaEnter.PlayerTrue
                // re-enables them.
                player.GetComponent<Control>().enabled = false;
                player.GetComponent<Animator>().enabled = false;
                player.GetComponent<CameraPos>().enabled = false;

                //キャラクターの移動速度を0にする
                player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
        }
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
    /// iTween calls this when the zoom ends, so the text appears only after the camera has settled.
    /// </summary>
    private void OnComplete()
    {
        //切り替え終了後に文字をだす
        system.GetCanvas().transform.FindChild("SpeakPanel").FindChild("Text").GetComponent<Text>().enabled = true;
        system.GetCanvas().transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>().enabled = true;
    }

    /// <summary>
    /// Receives each interpolated size from iTween's onUpdate callback.
    /// </summary>
    void UpdateSize(float newSize)
    {
        Camera.main.orthographicSize = newSize;
    }

    /// <summary>
    /// 少し待つ
    /// </summary>
    /// <returns></returns>
    IEnumerator waitA()
    {
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// 会話表示
    /// </summary>
    void SpeakWindowTrue()
    {
        // Every lookup goes through the System's canvas; SpeakPanel needs NamePanel, Name, Text
        // and TextController children.
        GameObject canvas = system.GetCanvas();

        canvas.transform.FindChild("SpeakPanel").GetComponent<Image>().enabled = true;
        canvas.transform.FindChild("SpeakPanel").FindChild("NamePanel").GetComponent<Image>().enabled = true;
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().text = person.status.name;
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().enabled = true;
        TextController text = canvas.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>();
        // Only the first entry of texts is shown; an empty texts collection throws here.
        text.SetText(person.status.texts[0].text);
    }

    /// <summary>
    /// 会話非表示
    /// </summary>
    void SpeakWindowFalse()
    {
        // Mirrors SpeakWindowTrue: it hides the panel, name and text and disables TextController.
        GameObject canvas = system.GetCanvas();

        canvas.transform.FindChild("SpeakPanel").GetComponent<Image>().enabled = false;
        canvas.transform.FindChild("SpeakPanel").FindChild("Text").GetComponent<Text>().enabled = false;
        canvas.transform.FindChild("SpeakPanel").FindChild("NamePanel").GetComponent<Image>().enabled = false;
        canvas.transform.FindChild("SpeakPanel").FindChild("Name").GetComponent<Text>().enabled = false;
        TextController text = canvas.transform.FindChild("SpeakPanel").FindChild("TextController").GetComponent<TextController>();
        text.enabled = false;
    }
}
