/*
 * Lets the player push every ball tagged Player sideways and forward with the nudge buttons,
 * shaking the main camera each time, while a tilt meter adds 1 per nudge and slowly decays. Each
 * time the meter passes 2, a warning is shown on the overlay, and the third warning shows TILT and
 * ends the game through Registry.
 */
using UnityEngine;
using UnityEngine.UI;

public class NudgeManager : MonoBehaviour
{

    private float tiltSensor = 0f;
    private float force = 3f;
    private int warnings = 0;

    public GameObject tiltOverlay;

    private Text tiltText;
    private float displayTimer;
    private void Start()
    {
        tiltText = tiltOverlay.GetComponentInChildren<Text>();
        tiltOverlay.SetActive(false);
    }

    void Update()
    {
        //every sec, the sensitivity drains a tiny amount.
        tiltSensor *= 1f - (.1f * Time.deltaTime);

        if (Input.GetButtonDown("NudgeLeft"))
        {
            var balls = GameObject.FindGameObjectsWithTag("Player");
            foreach (var ball in balls)
            {
                ball.GetComponent<Rigidbody>().AddForce(new Vector3(force, 0, force / 2f));
            }
            tiltSensor += 1f;
            Camera.main.GetComponent<CameraJiggler>().Nudge();
        }
        if (Input.GetButtonDown("NudgeRight"))
        {
            var balls = GameObject.FindGameObjectsWithTag("Player");
            foreach (var ball in balls)
            {
                ball.GetComponent<Rigidbody>().AddForce(new Vector3(-force, 0, force / 2f));
            }
            tiltSensor += 1f;
            Camera.main.GetComponent<CameraJiggler>().Nudge();
        }
        // Two quick nudges leave the meter just under 2 after decay, so it takes a third nudge
        // before it decays to trip a warning.
        if (tiltSensor > 2f)
        {
            warnings++;
            tiltOverlay.SetActive(true);
            if (warnings <= 2)
            {
                // Warning 1 shows "DANGER!" and warning 2 shows "DANGER!!".
                tiltText.text = "DANGER" + new string('!', warnings);
                displayTimer = 2f;
            }
            else if (warnings > 2)
            {
                tiltText.text = "TILT!!!!!";
                // With an infinite timer, the TILT overlay never hides.
                displayTimer = Mathf.Infinity;
            }
            // At 1.99, one more nudge is enough to trigger the next warning.
            tiltSensor = 1.99f; //we don't want it to suddenly be zero, but it needs to be relatively low.
        }

        displayTimer -= Time.deltaTime;
        if (displayTimer < 0)
        {
            tiltOverlay.SetActive(false);
        }
        if (warnings > 2)
        {
            // This runs again on every later frame, since warnings never drop.
            Registry.current.GameOver();
        }
    }
}
