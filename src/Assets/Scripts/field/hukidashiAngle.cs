/*
 * Captures this object's world rotation in Start and writes it back every frame, so parent
 * rotation never turns it.
 */
using UnityEngine;

public class hukidashiAngle : MonoBehaviour
{

    /// <summary>
    /// 吹き出しの初期時の角度
    /// </summary>
    public Quaternion defaultAngle = Quaternion.identity;

    void Start()
    {
        defaultAngle = transform.rotation;
    }

    void Update()
    {
        transform.rotation = defaultAngle;
    }
}
