/*
 * Player movement that survives scene loads. On each physics step with input, it turns the object
 * to face the camera-relative input direction and pushes its Rigidbody. The raw axes go to the
 * Animator every step.
 */
using UnityEngine;
public class Control : MonoBehaviour {
    [SerializeField]
    private float speed = 300f;
    private Vector3 moveDirection = Vector3.zero;

    public float rotateSpeed = 10.0f;
    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
	void Start () {
	}
	void FixedUpdate () {
        if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
        {
            // Dropping the camera's y component and renormalising keeps movement flat on the
            // ground even when the camera looks down.
            Vector3 cameraForward = Vector3.Scale(Camera.main.transform.forward, new Vector3(1, 0, 1)).normalized;

            Vector3 moveForward = cameraForward * Input.GetAxis("Vertical") + Camera.main.transform.right * Input.GetAxis("Horizontal");

            // This runs only with nonzero input, so the direction passed to LookRotation is never
            // zero.
            transform.rotation = Quaternion.LookRotation(moveForward);
            GetComponent<Rigidbody>().AddForce(moveForward * speed);
            GetComponent<Rigidbody>().velocity = moveForward;
        }
        //攻撃後にジャンプすると最初の攻撃モーションに戻ってしまうためそれを防ぐ
        GetComponent<Animator>().SetFloat("ver",Input.GetAxis("Vertical"));
        GetComponent<Animator>().SetFloat("hol", Input.GetAxis("Horizontal"));
        
	}
    private void attachRotation()
    {
        Vector3 dir = -moveDirection;
        dir.y = 0.0f;

        if (dir.sqrMagnitude > 0.001)
        {
            //ターン速度を掛ける。
            float step = rotateSpeed * Time.deltaTime;

            //目的の位置に向くベクトルを取得する。
            Vector3 newDir = Vector3.RotateTowards(transform.forward, dir, step, 0);

            //向くべきベクトルから回転量を取得する
            transform.rotation = Quaternion.LookRotation(newDir);
        }
    }
}
