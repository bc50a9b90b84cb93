using UnityEngine;

/// <summary>
/// Script which allows you to use force to "plunge" the ball into play.
/// Place this on the object with the collider which the ball must be in for it to be possible to plunge,
/// and it will apply a force to the ball, determined by how long you hold down the "Plunge" axis (which you can configure
/// in ProjectSettings->Input
/// </summary>
public class Plunger : MonoBehaviour
{
    /// <summary>
    /// Maximum amount of force we can apply to the ball.
    /// </summary>
    private float maxForce = 35f;
    /// <summary>
    /// The amount of time it takes to go from zero -> max force, or from max -> zero force.
    /// </summary>
    private float timeToMaxForce = 1f;

    /// <summary>
    /// Remember the force value we applied, ranging from 0 up to the max force.
    /// </summary>
    private float force;
    /// <summary>
    /// keep track of the time passed after applying force, so we can properly lerp the force as time passes.
    /// </summary>
    private float time;
    /// <summary>
    /// A game object reference, allowing us to save the game object of the ball that is in the trigger of the plunger.
    /// </summary>
    private GameObject ballInPlungeArea;

    /// <summary>
    /// Purely to get the animation to look right. It lerper goes up when the plunger is clamped, then down when its let off.
    /// </summary>
    private bool growing = true;

    void Start()
    {

    }

    /// <summary>
    /// Simple function, returns the force as a percentage from 0-1 of what its MAXIMUM force is.
    /// </summary>
    public float ForcePerc()
    {
        // Clamping keeps the result within 0..1 even if force were ever above maxForce.
        return Mathf.Clamp01(force / maxForce);
    }

    /// <summary>
    /// Returns a simple bool value for whether or not there is a ball in the trigger of the plunger.
    /// </summary>
    public bool BallPresent()
    {
        return ballInPlungeArea != null;
    }

    void Update()
    {
        //if there's no ball in the position to plunge, then
        //I want to reset the plunger.
        if (ballInPlungeArea == null)
        {
            // Leaving the area throws away any charge, so it never carries over to the next ball.
            force = 0f;
            time = 0f;
            growing = true;
            return;
        }
        //if there is a ball in the plunge position, then let it plunge!!!
        //but only if you hold the button to select!
        //(need to use two ifs because the second if def needs information from the first)
        if (Input.GetButton("Plunge"))//if the plunge key is held down
        {
            // While the button is held, force ramps from 0 to 35 over one second and then back
            // down, over and over, e.g. after 0.5s held it is 17.5.
            time += Time.deltaTime;
            if (growing)//we need to animate force of max -> 0 -> max -> etc
            {
                force = Mathf.Lerp(0f, maxForce, time / timeToMaxForce);
                // time resets at each turn, so the lerp fraction covers 0..1 for each half cycle,
                // and Lerp clamps the last frame to the exact end value.
                if (time >= timeToMaxForce)
                {
                    growing = false;
                    time = 0;
                }
            }
            else //go from max -> 0 -> max -> etc.
            {
                force = Mathf.Lerp(maxForce, 0f, time / timeToMaxForce);
                if (time >= timeToMaxForce)
                {
                    growing = true;
                    time = 0;
                }
            }
        }
        else if (force > 0)//in the case that the button is no longer being pressed, but the ball can be plunged. Could end on its way up or down.
        {
            //BOOM. we plunge e ball into play by applying a force equal to force...
            DoPlunge(ballInPlungeArea.GetComponent<Rigidbody>(), force);
            //then, reset all variables.
            force = 0f;
            time = 0f;
            growing = true;
        }

    }

    /// <summary>
    /// Applies spring force to force, used both by the plunger via player input (plunge button),
    /// and by the ball spawners to put balls into play immediately.
    /// </summary>
    /// <param name="ballRB">The ball to apply force to.</param>
    /// <param name="f">
    /// How much force we apply. If set to -1, we use the plunger's maximum force.
    /// The ball spawner doesn't care how much force is applied, so it leaves the force value negative,
    /// and defaults to the plunger's maximum force.
    /// </param>
    public void DoPlunge(Rigidbody ballRB, float f = -1f)
    {
        // Any negative f, not only -1, means full force.
        if (f < 0)
        {
            f = maxForce;
        }
        // The push is along world forward whatever the plunger's rotation, in the default Force
        // mode.
        ballRB.AddForce(Vector3.forward * f);
    }

    //the plunger uses on trigger enter and exit to keep track of the ball in its area.
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Only one ball is tracked at a time, so a second ball entering replaces the first.
            ballInPlungeArea = col.gameObject;
        }
    }
    private void OnTriggerExit(Collider col)
    {
        // Only the tracked ball clears the slot, so a different ball leaving leaves it set.
        if (col.gameObject == ballInPlungeArea)
        {
            ballInPlungeArea = null;
        }
    }
}
