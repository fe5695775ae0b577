/*
 * Changes scene: counts the move in StaticBeen, disables the tagged player's Control, puts the
 * player at the target position, then loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMove : MonoBehaviour {
    /// <summary>
    /// シーンを移動する
    /// </summary>
    /// <param name="sceneId">移動後のシーン番号</param>
    public void Move(int sceneId, float x, float y, float z)
    {
        Move(sceneId, new Vector3(x, y, z));
    }

    /// <summary>
    /// 移動回数を数え、プレイヤーを移動後の座標に置いてシーンを読み込む
    /// (操作は次のシーンのFadeInで戻る)
    /// </summary>
    public void Move(int sceneId, Vector3 pos)
    {
        StaticBeen.SetCount(StaticBeen.GetCount() + 1);

        // This throws NullReferenceException when no object is tagged Player.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<Control>().enabled = false;
        player.transform.position = pos;

        SceneManager.LoadScene(sceneId);
    }
}
