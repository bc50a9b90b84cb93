using UnityEngine;

/// <summary>
/// Script used to award points when a ball "scores" with this object. Can be used with collider object set to trigger, or on the actual collider object of an object with a collider.
/// Implements a simple cooldown system, as well.
/// </summary>
public class OnTriggerScorePoints : MonoBehaviour
{
    /// <summary>
    /// The amount of time it takes before we can award points to the player using this prefab again. Defaults to zero. All objects keep their own cooldown system.
    /// </summary>
    public float cooldown = 0f;
    /// <summary>
    /// logs the time since last point award, to see if we can grant points using this object or not.
    /// </summary>
    private float lastHit = 0f;
    /// <summary>
    /// The amount of points that we grant the player if they manage to score using this prefab.
    /// </summary>
    public int Points = 1000;

    /// <summary>
    /// The point multiplier key to inspect to see if we need to multiply our points awarded by another value.
    /// </summary>
    public string PointMultiplierKey = string.Empty;

    void Update()
    {
        // lastHit starts at zero, so with a positive cooldown this object cannot score until that
        // many seconds after it starts.
        lastHit += Time.deltaTime;
    }

    private void OnTriggerEnter(Collider col)
    {
        // The cooldown is checked before the tag, so contacts from other objects neither score nor
        // reset the timer.
        if (lastHit < cooldown)
        {
            return;
        }
        if (col.gameObject.tag == "Player")
        {
            lastHit = 0f;
            // The points are multiplied by the value under PointMultiplierKey, with 1 passed as
            // the fallback, e.g. 1000 with a multiplier of 2 gives 2000.
            Registry.current.AddPoints(Points * Registry.current.GetValue(PointMultiplierKey, 1));
        }
    }
    private void OnCollisionEnter(Collision col)
    {
        // Solid collisions reuse the trigger path, so both kinds of contact share one cooldown.
        OnTriggerEnter(col.collider);
    }
}
