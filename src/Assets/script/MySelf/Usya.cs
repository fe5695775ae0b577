using UnityEngine;

/// <summary>
/// 噂情報管理クラス
/// 誰の噂になるのかを管理
/// </summary>
public class Usya : ScriptableObject {
    public PersonStatus status; //Usyaを持たせるキャラクターのステータス
    public int hp;
    /// <summary>
    /// The Inspector limits selectEvent to 0 through 5.
    /// </summary>
    [Range(0, 5)]
    public int selectEvent; //Usyaを評価するイベント
    public Uwasa uwasa; //キャラクターが拡散する噂
    public int uwasaLv; //噂のレベル
}
