/*
 * Plays the attached AudioSource whenever an object tagged Player enters this trigger.
 */
using UnityEngine;

public class SoundOnTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Player") {
            GetComponent<AudioSource>().Play();
        }   
    }
}
