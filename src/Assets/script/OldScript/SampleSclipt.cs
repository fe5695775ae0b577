/*
 * A test rig for a character. Update maps keypad keys to Animator triggers and bool toggles, and
 * W, A and D to movement and turning. The three public button handlers each step a wrapping index
 * through prefab arrays. They swap the model under one or more attach transforms by destroying its
 * current children and parenting a new instance of the chosen prefab. Each handler keeps its own
 * counter, so repeated presses cycle through the options independently.
 */
using UnityEngine;

public class SampleSclipt : MonoBehaviour
{
    //プレハブ格納
    public GameObject CharctorObject;
    /// <summary>
    /// The attach transforms are paired with arrays by the handlers: CharctorObject with Weapon,
    /// CharctorObject2 with Shield, 3 to 5 with Armor_H, Armor_SL and Armor_SR, and 6 and 7 with
    /// Armor_BL and Armor_BR.
    /// </summary>
    public GameObject CharctorObject2;
    public GameObject CharctorObject3;
    public GameObject CharctorObject4;
    public GameObject CharctorObject5;
    public GameObject CharctorObject6;
    public GameObject CharctorObject7;

    //アニメーション実行用オブジェクト
    Animator AObj;

    /// <summary>
    /// Forward speed in world units per frame, kept between 0 and 0.1 and also sent to the Animator
    /// as WalkSpped.
    /// </summary>
    float Spped;
    //プレハブインスタンスのカウント用
    int WCnt;
    /// <summary>
    /// HCnt indexes Armor_H, Armor_SL and Armor_SR together, and BCnt indexes Armor_BL and Armor_BR
    /// together. Each counter starts at 0 and is incremented before use, so with three entries the
    /// first press picks index 1 and later presses give 2, 0, 1 and so on.
    /// </summary>
    int HCnt;
    int ACnt;
    int BCnt;
    int SCnt;


    //インスペクターからWeaponプレハブ格納用配列に代入してもらう
    public GameObject[] Weapon;
    //インスペクターからArmorプレハブ格納用配列に代入してもらう
    public GameObject[] Armor_H;
    //インスペクターからArmorプレハブ格納用配列に代入してもらう
    public GameObject[] Armor_SL;
    //インスペクターからArmorプレハブ格納用配列に代入してもらう
    public GameObject[] Armor_SR;
    //インスペクターからArmorプレハブ格納用配列に代入してもらう
    public GameObject[] Armor_BL;
    //インスペクターからArmorプレハブ格納用配列に代入してもらう
    public GameObject[] Armor_BR;
    //インスペクターからShieldプレハブ格納用配列に代入してもらう
    public GameObject[] Shield;


    // Use this for initialization
    void Start()
    {
        //アニメーション実行用オブジェクトに象徴するゲームオブジェクトを代入
        AObj = this.gameObject.GetComponent<Animator>();


    }

    // Update is called once per frame
    void Update()
    {
        //テンキー1を押したらAttack関数は実行される
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            //Attackトリガーに入る
            AObj.SetTrigger("Attack");
        }

        //テンキー2を押したらJump関数は実行される
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            //Jumpトリガーに入る
            AObj.SetTrigger("Jamp");
        }

        //テンキー3を押したらDefense関数は実行される
        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            //DefenseTトリガーに入る
            AObj.SetTrigger("DefenseT");
        }

        //テンキー4を押したらDamage関数は実行される
        if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            //DamageTトリガーに入る
            AObj.SetTrigger("DamageT");
        }

        //テンキー5を押したらSkill関数は実行される
        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            //SkillTーに入る
            AObj.SetTrigger("SkillT");
        }

        //テンキー6を押したらDead()関数に入る
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            //deadトリガーに入る
            AObj.SetTrigger("dead");
        }

        //テンキー7を押したらラン
        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            //走りたかったらtrue、止まりたかったらfalse
            bool run = (AObj.GetBool("walk2") == true) ? false : true;  // trueとfalseの入れ替え
            // Each press flips walk2. The first press sets it true, because an unset Animator bool
            // reads false.
            AObj.SetBool("walk2", run);

        }

        //テンキー8を押したらラン
        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            //歩きたかったらtrue、止まりたかったらfalse
            bool run = (AObj.GetBool("run2") == true) ? false : true;  // trueとfalseの入れ替え
            // Works like Keypad7 but toggles run2, independent of walk2.
            AObj.SetBool("run2", run);
        }

        //ワールド座標系に移動　wkeyを押したら前進
        if (Input.GetKey(KeyCode.W))
        {
            // The speed ramps up by 0.001 on each Update while W is held, so it reaches the 0.1
            // cap after 100 frames. The step is per frame, so the ramp time depends on frame rate.
            Spped += 0.001f;
            if (Spped >= 0.1f)
            {
                Spped = 0.1f;
            }
            // The object moves along its own forward axis, so the A and D rotation below steers
            // it.
            this.transform.position += this.transform.forward * Spped;
        }
        else
        {
            // On release the speed decays five times faster than it grew, from 0.1 to 0 in 20
            // frames.
            Spped -= 0.005f;
            if (Spped <= 0.0f)
            {
                Spped = 0.0f;
            }
        }
        // This is set every frame, held or not, so the Animator sees the decay as well.
        AObj.SetFloat("WalkSpped", Spped);
        //ローカル座標系に移動して回転
        //dキーを押したら右に回転
        if (Input.GetKey(KeyCode.D))
        {
            // Turns 1 degree per frame about the Y axis.
            this.transform.Rotate(0, 1f, 0);
        }

        //aキーを押したら左に回転
        if (Input.GetKey(KeyCode.A))
        {
            this.transform.Rotate(0, -1f, 0);
        }

    }

    //武器ボタン押した処理
    public void WeaponButton()
    {
        //プレハブインスタンスをカウントする
        WCnt++;
        //もし配列の数をこえたら0に戻す
        if (WCnt >= Weapon.Length)
        {
            // The index wraps to 0 past the last entry, so presses cycle through the array.
            WCnt = 0;
        }

        //0,1,2と出してチェックする1~3つの数値だったのが0~2の数値に変わった事を確認できる
        Debug.Log("WCnt::" + WCnt);

        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject.transform)
        {
            // Destroy takes effect at the end of the frame, so removing children while looping
            // over the transform does not disturb the loop.
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Weapon[WCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Weapon[WCnt]);
            //インスタンス化した武器の子オブジェクトに胸のボーン
            targetObject.transform.parent = CharctorObject.transform;
            // Zeroing the local position and rotation snaps the new model onto the attach point's
            // origin and orientation, whatever the prefab's own transform holds.
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    //防具ボタン押した処理
    public void ArmorHButton()
    {
        //以下は胸と背中


        //プレハブインスタンスをカウントする
        HCnt++;
        //もし配列の数をこえたら0に戻す
        if (HCnt >= Armor_H.Length)
        {
            // Only Armor_H's length bounds HCnt, yet the same index reads Armor_SL and Armor_SR.
            // Those arrays need at least as many entries.
            HCnt = 0;
        }

        //0,1,2と出してチェックする1~3つの数値だったのが0~2の数値に変わった事を確認できる
        Debug.Log("HCnt::" + HCnt);

        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject3.transform)
        {
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Armor_H[HCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Armor_H[HCnt]);
            //インスタンス化した防具の子オブジェクトに胸と背中のボーン
            targetObject.transform.parent = CharctorObject3.transform;
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }


        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject4.transform)
        {
            // The old model is removed even when the chosen slot is null, so a null entry leaves
            // this attach point empty and acts as unequip.
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Armor_SL[HCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Armor_SL[HCnt]);
            //インスタンス化した防具の子オブジェクトに左腕のボーン
            targetObject.transform.parent = CharctorObject4.transform;
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject5.transform)
        {
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Armor_SR[HCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Armor_SR[HCnt]);
            //インスタンス化した防具の子オブジェクトに右腕のボーン
            targetObject.transform.parent = CharctorObject5.transform;
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        //以下は足
        //プレハブインスタンスをカウントする
        BCnt++;
        //もし配列の数をこえたら0に戻す
        if (BCnt >= Armor_BL.Length)
        {
            // BCnt wraps on Armor_BL's length and also indexes Armor_BR, so Armor_BR needs at
            // least as many entries.
            BCnt = 0;
        }
        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject6.transform)
        {
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Armor_BL[BCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Armor_BL[BCnt]);
            //インスタンス化した防具の子オブジェクトに左足のボーン
            targetObject.transform.parent = CharctorObject6.transform;
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject7.transform)
        {
            // This is the same clear-then-instantiate step as the other attach points. Every armor
            // press changes all five armor points at once.
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Armor_BR[BCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Armor_BR[BCnt]);
            //インスタンス化した防具の子オブジェクトに右足のボーン
            targetObject.transform.parent = CharctorObject7.transform;
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }




    }

    //盾ボタン押した処理
    public void ShieldButton()
    {
        //プレハブインスタンスをカウントする
        SCnt++;
        //もし配列の数をこえたら0に戻す
        if (SCnt >= Shield.Length)
        {
            // Wraps like the other counters. The result is not logged, unlike WCnt and HCnt.
            SCnt = 0;
        }

        //再度オブジェクトを装備（インスタンス化）する前に既に装備しているモデルデータをすべて削除する
        foreach (Transform n in CharctorObject2.transform)
        {
            GameObject.Destroy(n.gameObject);
        }

        //配列にデータが入っていたらインスタンス化
        if (Shield[SCnt] != null)
        {
            //インスタンス化
            GameObject targetObject = Instantiate(Shield[SCnt]);
            //インスタンス化した盾の子オブジェクトにボーン
            targetObject.transform.parent = CharctorObject2.transform;
            targetObject.transform.localPosition = new Vector3(0, 0, 0);
            targetObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
