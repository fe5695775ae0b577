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
        Quaternion parentQuaternion = transform.rotation;
        Quaternion eulerAngles = transform.localRotation;

        transform.localRotation = Quaternion.Euler(
            eulerAngles.x / parentQuaternion.x * defaultAngle.x,
            eulerAngles.y / parentQuaternion.y * defaultAngle.y,
            eulerAngles.z / parentQuaternion.z * defaultAngle.z);
    }
}
