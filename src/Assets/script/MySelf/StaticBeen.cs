/*
 * Keeps game state across scene loads in static fields that are reached only through paired Get
 * and Set methods. It holds phase flags, counters for days, scene moves, events and player
 * progress, and arrays and lists for the held uwasas and their levels, the scene names and spawn
 * roots, and the current scene's people. A scene load does not reinitialise statics; the initial
 * values are applied once per process, so anything a new stage needs back at its start must be set
 * again through the setters.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンをまたいで保持するゲーム情報
/// </summary>
public static class StaticBeen {
    //フラグ
    private static bool damageSw = false; //日の経過・演出中
    /// <summary>
    /// startSw is the only flag that starts true.
    /// </summary>
    private static bool startSw = true; //ステージ開始時
    private static bool flowSw = false; //噂の拡散演出
    private static bool usyaFlowSw = false; //力士への噂の演出
    private static bool destroySw = false; //噂の破壊演出
    private static bool speakSw = false; //会話中
    private static bool one = false; //操作説明を表示したか
    private static bool usya1 = false, usya2 = false, usya3 = false, usya4 = false, usya5 = false; //ステージごとの勝利

    private static int time = 0; //経過日数
    private static int count = 0; //シーンの移動回数
    private static int eventId = 0; //力士イベント番号
    private static int uwasaUseCount = 0; //噂を使った回数
    /// <summary>
    /// Level starts at 1 with 0 of 100 experience; nothing here levels up or keeps exp below the
    /// maximum.
    /// </summary>
    private static int playerLv = 1;
    private static int playerExp = 0;
    private static int playerMaxExp = 100;
    private static int usyaFlowUwasaLv = 0;

    /// <summary>
    /// These start as empty arrays, not null, so Length and loops work before anything is set.
    /// Nothing keeps uwasas and uwasaLv the same length.
    /// </summary>
    private static Uwasa[] uwasas = new Uwasa[0];
    private static int[] uwasaLv = new int[0];
    private static string[] sceneList = new string[0];
    private static GameObject[] scenePosList = new GameObject[0];
    /// <summary>
    /// The list getters return the stored list itself, so a caller that adds to it changes this
    /// state without calling a Set method.
    /// </summary>
    private static List<Uwasa> saveUwasas = new List<Uwasa>();
    private static List<int> saveUwasasLv = new List<int>();
    private static Uwasa usyaFlowUwasa;
    private static GameObject usya;
    private static List<GameObject> person = new List<GameObject>(); //現在のシーンの回答者
    private static List<string> personName = new List<string>(); //演出の対象の名前

    public static bool GetDamageSw() { return damageSw; }
    public static void SetDamageSw(bool sw) { damageSw = sw; }
    public static bool GetStartSw() { return startSw; }
    public static void SetStartSw(bool sw) { startSw = sw; }
    public static bool GetFlowSw() { return flowSw; }
    public static void SetFlowSw(bool sw) { flowSw = sw; }
    public static bool GetUsyaFlowSw() { return usyaFlowSw; }
    public static void SetUsyaFlowSw(bool sw) { usyaFlowSw = sw; }
    public static bool GetDestroySw() { return destroySw; }
    public static void SetDestroySw(bool sw) { destroySw = sw; }
    public static bool GetSpeakSw() { return speakSw; }
    public static void SetSpeakSw(bool sw) { speakSw = sw; }
    public static bool GetOne() { return one; }
    public static void SetOne(bool sw) { one = sw; }
    public static bool GetUsya1() { return usya1; }
    public static void SetUsya1(bool sw) { usya1 = sw; }
    public static bool GetUsya2() { return usya2; }
    public static void SetUsya2(bool sw) { usya2 = sw; }
    public static bool GetUsya3() { return usya3; }
    public static void SetUsya3(bool sw) { usya3 = sw; }
    public static bool GetUsya4() { return usya4; }
    public static void SetUsya4(bool sw) { usya4 = sw; }
    public static bool GetUsya5() { return usya5; }
    public static void SetUsya5(bool sw) { usya5 = sw; }

    public static int GetTime() { return time; }
    public static void SetTime(int _time) { time = _time; }
    public static int GetCount() { return count; }
    public static void SetCount(int _count) { count = _count; }
    public static int GetEventId() { return eventId; }
    public static void SetEventId(int id) { eventId = id; }
    public static int GetUwasaUseCount() { return uwasaUseCount; }
    public static void SetUwasaUseCount(int _count) { uwasaUseCount = _count; }
    public static int GetPlayerLv() { return playerLv; }
    public static void SetPlayerLv(int lv) { playerLv = lv; }
    public static int GetPlayerExp() { return playerExp; }
    public static void SetPlayerExp(int exp) { playerExp = exp; }
    public static int GetPlayerMaxExp() { return playerMaxExp; }
    public static void SetPlayerMaxExp(int exp) { playerMaxExp = exp; }
    public static int GetUsyaFlowUwasaLv() { return usyaFlowUwasaLv; }
    public static void SetUsyaFlowUwasaLv(int lv) { usyaFlowUwasaLv = lv; }

    /// <summary>
    /// Array getters also hand out the stored array, so writing an element changes the shared
    /// value. Set replaces the whole array.
    /// </summary>
    public static Uwasa[] GetUwasas() { return uwasas; }
    public static void SetUwasas(Uwasa[] _uwasas) { uwasas = _uwasas; }
    public static int[] GetUwasaLv() { return uwasaLv; }
    public static void SetUwasaLv(int[] lv) { uwasaLv = lv; }
    public static string[] GetSceneList() { return sceneList; }
    public static void SetSceneList(string[] list) { sceneList = list; }
    public static GameObject[] GetScenePosList() { return scenePosList; }
    public static void SetScenePosList(GameObject[] list) { scenePosList = list; }
    public static List<Uwasa> GetSaveUwasas() { return saveUwasas; }
    public static void SetSaveUwasas(List<Uwasa> list) { saveUwasas = list; }
    public static List<int> GetSaveUwasasLv() { return saveUwasasLv; }
    public static void SetSaveUwasasLv(List<int> list) { saveUwasasLv = list; }
    public static Uwasa GetUsyaFlowUwasa() { return usyaFlowUwasa; }
    public static void SetUsyaFlowUwasa(Uwasa _uwasa) { usyaFlowUwasa = _uwasa; }
    public static GameObject GetUsya() { return usya; }
    public static void SetUsya(GameObject _usya) { usya = _usya; }

    public static List<GameObject> GetPerson() { return person; }
    /// <summary>
    /// SetPerson and SetPersonName append rather than replace, and a duplicate is kept twice. Only
    /// DestroyPerson and DestroyPersonName empty the lists, so objects destroyed by a scene load
    /// stay listed until then.
    /// </summary>
    public static void SetPerson(GameObject _person) { person.Add(_person); }
    public static void DestroyPerson() { person.Clear(); }
    public static List<string> GetPersonName() { return personName; }
    public static void SetPersonName(string name) { personName.Add(name); }
    public static void DestroyPersonName() { personName.Clear(); }
}
