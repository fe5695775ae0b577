using UnityEngine;

public class CameraPos : MonoBehaviour {
    [SerializeField]
    int height = 20; //カメラと玩具の距離は20

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        //カメラの視野角を小さくすると、地上に近い距離からもカメラが画面に表示される
        Camera.main.orthographicSize = 8.0f;
        // Runs every frame, following this object at an offset of (+height, +height+5, -height),
        // which is (20, 25, -20) by default, and re-applying orthographic size 8.
        Camera.main.transform.localPosition = new Vector3(transform.localPosition.x + height, transform.localPosition.y + height + 5, transform.localPosition.z - height);//回転や角度を考慮してあげてプラスからマイナス
	}

}
