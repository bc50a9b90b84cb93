/*
 * Shows the current ball number from the registry, and after game over switches between GAME OVER
 * and a restart prompt once per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Lives : MonoBehaviour {
    public GameObject PressR;
    public string RegistryName = "BallNum";
    float delay = 1;
    /// <summary>
    /// Starting above delay makes the first game-over frame show GAME OVER at once.
    /// </summary>
    float timer = 99;
    Text txt;
	// Use this for initialization
	void Start () {
        txt = GetComponent<Text>();
        PressR.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        if (Registry.current.IsGameOver) {
            if (timer > delay) {
                if (txt.text != "GAME OVER") {
                    txt.text = "GAME OVER";
                    timer = 0;
                } else {
                    txt.text = "PRESS 'R' TO RESTART";
                    timer = 0;
                }
            }
        } else {
            txt.text = "Ball: " + Registry.current.GetValue(RegistryName, 0);
        }
    }
}
