using UnityEngine;

/// <summary>
/// Shakes the camera for a short moment after a nudge, fading the shake out over time.
/// </summary>
public class CameraJiggler : MonoBehaviour
{
    private Vector3 nudge;
    private float shakeTime = 0f;
    private float maxShakeTime = 0.2f;

    void Start()
    {

    }

    void Update()
    {
        shakeTime -= Time.deltaTime;
        if (shakeTime > 0)
        {
            // The shake radius shrinks linearly with the time left, e.g. halfway through the 0.2s
            // shake it is 0.005.
            transform.localPosition = Random.insideUnitSphere * 0.01f * (shakeTime / maxShakeTime);
        }
        else transform.localPosition = Vector3.zero;
    }

    public void Nudge()
    {
        // A new nudge restarts the full shake instead of adding to it.
        shakeTime = maxShakeTime;
    }
}
