using UnityEngine;

/// <summary>
/// spawns a ball prefab every X seconds, and then also applies Y force to the new ball.
/// Helps test the physics happening in the game, because of a regular input.
/// </summary>
public class BallTester : MonoBehaviour
{
    public GameObject Prefab;
    public float Force;
    public float Timer;
    /// <summary>
    /// Starting at 4.5 brings the first spawn early, e.g. after 0.5s when Timer is 5.
    /// </summary>
    private float lastSpawn = 4.5f;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        lastSpawn += Time.deltaTime;
        if (lastSpawn > Timer)
        {
            // This resets to zero rather than subtracting Timer, so the leftover frame time is
            // dropped each cycle.
            lastSpawn = 0f;
            var go = (GameObject)Instantiate(Prefab, transform.position, transform.rotation);
            go.GetComponent<Rigidbody>().AddForce(transform.forward * Force);
        }
    }
}
