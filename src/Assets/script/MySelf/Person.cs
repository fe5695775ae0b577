using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 回答者クラス
/// 町の人の情報を管理
/// </summary>
public class Person : ScriptableObject {
    public PersonStatus status;
}

[Serializable]
public class PersonStatus{
    public string name; //名前
    public bool sex; //性別(trueで女)
    public int believeLv; //噂を信じるレベル
    public Uwasa uwasa; //信じている噂
    public int uwasaLv; //噂のレベル
    public GameObject obj; //生成するプレハブ
    public List<SceneStatus> scene; //日ごとの場所
    public TextStatus[] texts; //セリフ
}

[Serializable]
public class SceneStatus{
    public string scene; //シーン名
    public Vector3 pos; //位置
    public Quaternion angle; //角度
}

[Serializable]
public class TextStatus{
    public string[] text; //一回の会話のセリフ
}
