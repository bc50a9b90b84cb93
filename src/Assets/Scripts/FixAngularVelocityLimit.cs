/*
 * Removes the attached Rigidbody's angular speed cap once, at start.
 */
using UnityEngine;

public class FixAngularVelocityLimit : MonoBehaviour {

	void Start () {
        GetComponent<Rigidbody>().maxAngularVelocity = Mathf.Infinity;
	}
}
