/*
 * Shows one uwasa entry. Start writes the player's level into the Lv child and tints the parent
 * Image with the uwasa colour minus 0.5 alpha. UwasaPerson gives this uwasa and the player's level
 * to the conversation target when the target's believeLv does not exceed the uwasa level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UwasaImage : MonoBehaviour
{
    public Uwasa uwasa;

    private static readonly string[] Types = { "毒", "風", "薬", "宝" };

    void Start()
    {
        transform.FindChild("Lv").GetComponent<Text>().text = StaticBeen.GetPlayerLv() + "";

        transform.parent.GetComponent<Image>().color = uwasa.status.color - new Color(0, 0, 0, 0.5f);
    }

    /// <summary>
    /// レベル表示の更新
    /// </summary>
    public void UpdateText()
    {
        transform.FindChild("Lv").GetComponent<Text>().text = StaticBeen.GetPlayerLv() + "";
    }

    /// <summary>
    /// 収束判断
    /// </summary>
    /// <param name="person"></param>
    public void UwasaPerson(UwasaEnter person)
    {
        // Equal values also convert: a believeLv of 3 against an uwasa level of 3 passes.
        if (person.target.GetComponent<UwasaFlow>().person.status.believeLv <= uwasa.status.level)
        {
            person.target.GetComponent<UwasaFlow>().person.status.uwasa = uwasa;
            person.target.GetComponent<UwasaFlow>().person.status.uwasaLv = StaticBeen.GetPlayerLv();
        }

    }
}
