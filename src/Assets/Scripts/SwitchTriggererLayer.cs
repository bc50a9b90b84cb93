/*
 * Moves a Player-tagged object to one physics layer while it is inside this trigger, and to
 * another layer when it leaves.
 */
using UnityEngine;

public class SwitchTriggererLayer : MonoBehaviour {
    
    int LayerOnEnter = 10;
    int LayerOnExit = 9;
    string Tag = "Player";

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == Tag) {
            col.gameObject.layer = LayerOnEnter;
        }
    }

    void OnTriggerExit(Collider col) {
        if (col.gameObject.tag == Tag) {
            col.gameObject.layer = LayerOnExit;
        }
    }
}
