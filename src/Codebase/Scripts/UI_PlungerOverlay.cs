/*
 * Shows the overlay's first child and the plunger force as a whole percentage only while a ball
 * sits on the plunger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlungerOverlay : MonoBehaviour {

    Plunger plunger;
    Transform child;
    Text text;

    void Start() {
        plunger = FindObjectOfType<Plunger>();
        child = transform.GetChild(0);
        text = transform.GetComponentInChildren<Text>();
    }
	
	// Update is called once per frame
	void Update () {

        if (plunger.BallPresent()) {
            child.gameObject.SetActive(true);
            // The f0 format rounds to a whole number; for example, a ForcePerc of 0.456 shows as
            // Plunger: 46.
            text.text = string.Format("Plunger: {0:f0}", plunger.ForcePerc() * 100);
        } else {
            child.gameObject.SetActive(false);
        }
    }
}
