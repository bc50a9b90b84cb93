using UnityEngine;

/// <summary>
/// Script for the pop bumpers, the round things you score points with by hitting the ball into them and making it bounce off.
/// </summary>
public class PopBumper : MonoBehaviour
{

    /// <summary>
    /// This is found on the first hit and then reused.
    /// </summary>
    private Registry registry; //just a game state manager
    float force = 50f; //amount of force we push the ball by.

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Rigidbody rb = col.GetComponent<Rigidbody>();
            //difference between collider position an popbumper position is the direction the ball is attempting to go.
            Vector3 direction = col.transform.position - transform.position;
            //we keep the y value at zero, because we're in bagatelle-pinball game.
            direction.y = 0;
            //normalize for reasons, such as using forces to move ball to mitigate some issues with velocity.
            direction.Normalize();
            //clamp the velocity, stops ball from randomly getting ungodly fast sometimes and flying off the screen one-frame.
            rb.velocity = Vector3.ClampMagnitude(rb.velocity, 1f);
            //Apply force, godspeed my little ants, you better not fly off the screen into the ka-boombst.
            rb.AddForce(direction * force);
            //get the registry reference if we don't have it yet
            if (registry == null)
            {
                registry = FindObjectOfType<Registry>();
            }
            // This script only counts hits under its own key and awards no points itself.
            registry.ChangeValue("POP.NUM_HITS", 1);
        }
    }
}
