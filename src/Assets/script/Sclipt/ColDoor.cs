/*
 * Moves a Player-tagged object that collides with this one to scene sceneId through the SceneMove
 * component on the same object. With x set, door sends it to fixed coordinates (445, its y, 35),
 * otherwise its x is mirrored. With z set, the same choice applies to the z axis, using (35, y,
 * -445). With _Out set, the fixed _Pos is used. x wins over z, and both win over _Out.
 */
using UnityEngine;

public class ColDoor : MonoBehaviour {
    #region Inspector上で変更可能変数
    [SerializeField]
    private int sceneId; // シーン番号
    [SerializeField]
    bool x;
    [SerializeField]
    bool z;
    [SerializeField]
    bool door;
    [SerializeField]
    private bool _Out;
    [SerializeField]
    private Vector3 _Pos;

    #endregion
    // Use this for initialization
    void Start () {
	}

    void Update () {
    }
    /// <summary>
    /// オブジェクトのタグを比較する
    /// 移動後のシーン番号
    /// 移動後の座標
    /// </summary>
    /// <param name="col">当たったオブジェクトの情報</param>
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag.Equals("Player"))
        {
            if (x)
            {
                if (door)
                {
                    GetComponent<SceneMove>().Move(sceneId, 445, col.transform.position.y,35);
                }
                else
                {
                    // Negating x keeps y and z but puts the player on the opposite side of the
                    // origin in the next scene. For example, leaving at x = 440 arrives at x =
                    // -440.
                    GetComponent<SceneMove>().Move(sceneId, -col.transform.position.x, col.transform.position.y, col.transform.position.z);
                }
            }
            else if(z)
            {
                if (door)
                {
                    GetComponent<SceneMove>().Move(sceneId, 35, col.transform.position.y, -445);
                }
                else
                {
                    GetComponent<SceneMove>().Move(sceneId, col.transform.position.x, col.transform.position.y, -col.transform.position.z);
                }
            }
            else if(_Out)
            {
                GetComponent<SceneMove>().Move(sceneId, _Pos);
            }
        }
    }
}
