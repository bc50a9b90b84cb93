using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the live score until game over, then alternates with the high score.
/// </summary>
public class UI_Score : MonoBehaviour {
    private Text txt;
    private float delay = 2;
    /// <summary>
    /// Starts above delay so the first game-over frame swaps text immediately.
    /// </summary>
    private float timer = 99;
    private void Start() {
        txt = GetComponent<Text>();
    }//end Start

    private void Update() {
        timer += Time.deltaTime;
        if (Registry.current.IsGameOver) {
            // Swaps every two seconds; text starting with 'H' means high score is showing.
            if (timer > delay) {
                //flash high score and current score.
                if (txt.text[0] != 'H') {
                    txt.text = "HIGH: " + PlayerPrefs.GetInt("High Score").ToString("N0");
                    timer = 0;//resart timer for next flash.
                } else {
                    txt.text = "SCORE: " + Registry.current.GetValue("VisiblePoints", 0L).ToString("N0");
                    timer = 0;//resart timer for next flash.

                }
            }//end if timer good.
        } else {
            //regular mode = just keep updating.
            txt.text = "SCORE: " + Registry.current.GetValue("VisiblePoints", 0L).ToString("N0");
        }//end if game over.
    }//end Update
}
