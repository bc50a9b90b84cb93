/*
 * Switches its Text between the configured message and PRESS SPACE every half second.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BallWaiting : MonoBehaviour {

    Text ui;
    float delay = .5f;
    float timer = 0;
    public string text = "Ball Waiting ->";
    // Use this for initialization
    void Start() {
        ui = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update() {
        timer += Time.deltaTime;
        if (timer >= delay) {
            timer = 0;
            // Any text other than the message, including the starting text, switches to the
            // message first.
            if (ui.text == text) {
                ui.text = "PRESS SPACE";
            } else {
                ui.text = text;
            }
        }

    }
}
