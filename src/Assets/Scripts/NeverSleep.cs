using UnityEngine;

public class NeverSleep : MonoBehaviour
{

    private Rigidbody rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        // With a zero threshold the body would only sleep when fully at rest, and Update wakes it
        // every frame anyway.
        rb.sleepThreshold = 0.0f;
    }
    private void Update()
    {
        //There's very very small and probably unnecessary micro-occassional lag in the physics.
        //this forces the rigidbody to be ALIVE ALIVE when it needs to be, cause sometimes it
        //is not for some reason and the game lags a bit. This is a fix I have placed.
        rb.WakeUp();
    }
}
