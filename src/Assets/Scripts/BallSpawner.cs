using UnityEngine;

/// <summary>
/// Spawns balls at the position of the ball spawner, one for each new life.
/// </summary>
public class BallSpawner : MonoBehaviour
{
    /// <summary>
    /// Prefab we use to create new balls out of.
    /// </summary>
    public GameObject BallPrefab;

    /// <summary>
    /// Component we get a reference to in the start function, just so we can use it to auto-plunge a ball.
    /// </summary>
    private Plunger plunger;

	void Start ()
    {
        plunger = FindObjectOfType<Plunger>();
        // Start uses up the first life, so BallNum and BallsInPlay already count one ball before
        // any ball drains.
        NewLife();
	}

    public void NewLife()
    {
        // BallNum counts the lives used so far, and BallDrain compares it with MaxBallNum to
        // decide on game over.
        Registry.current.ChangeValue("BallNum", 1);
        SpawnBall(autoPlunge: false);
    }

    /// <summary>
    /// Spawns a ball object from the prefab. If auto-plunge is true, we use the plunger to push the ball into play at full force.
    /// </summary>
    public void SpawnBall(bool autoPlunge = false)
    {
        Debug.Log("Spawning!");
        // Every spawned ball adds one here, and BallDrain takes one off for each ball it drains.
        Registry.current.ChangeValue("BallsInPlay", 1);
        var go = (GameObject)Instantiate(BallPrefab, transform.position, Quaternion.identity);
        if (autoPlunge)
        {
            // No force is passed, so the plunger falls back to its maximum force.
            plunger.DoPlunge(go.GetComponent<Rigidbody>());
        }
    }
}
