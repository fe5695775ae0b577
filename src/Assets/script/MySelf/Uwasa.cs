using System;
using UnityEngine;

/// <summary>
/// 噂クラス
/// 噂の情報を管理
/// </summary>
public class Uwasa : ScriptableObject {
    public UwasaStatus status;
}

/// <summary>
/// Serializable so these fields are edited and saved inside the Uwasa asset.
/// </summary>
[Serializable]
public class UwasaStatus{
    public string text; //噂内容(セリフ)
    public Sprite image; //噂画像
    public Color color; //噂サインの色
    public int type; //噂型
    public int level; //噂レベル
}
