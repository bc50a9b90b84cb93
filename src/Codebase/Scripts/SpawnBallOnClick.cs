/*
 * Shift plus middle click drops a ball prefab at the surface under the cursor and counts it in
 * BallsInPlay.
 */
using UnityEngine;

public class SpawnBallOnClick : MonoBehaviour {
    public GameObject Prefab;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(2) && Input.GetKey(KeyCode.LeftShift)) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hitInfo;
            // The ray hits every layer except 12, and the ball is placed 0.00135 units above the
            // hit point.
            if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, ~(1 << 12))) {
                Registry.current.ChangeValue("BallsInPlay", 1L);
                Instantiate(Prefab, hitInfo.point + new Vector3(0, .0015f *.9f, 0), Quaternion.identity);
            }
        }
	}
}
