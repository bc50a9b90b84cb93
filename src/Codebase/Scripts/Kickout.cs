/*
 * Holds a ball that enters this trigger at the trigger's position with zero velocity for HoldTime
 * seconds, counting down in Update, then kicks it with Force along the object's forward axis.
 * Registry.current.BallInScoop holds the waiting ball under this object's name, null while empty,
 * and the registry value of that name goes up by one on each entry. SpawnBall kicks a fresh clone
 * of BallPrefab at once.
 */
using UnityEngine;

public class Kickout : MonoBehaviour {
    public GameObject BallPrefab;
    public float HoldTime = 1f;
    public float Force = 20f;

    GameObject ball;
    float holdTimer = 0;

    void Start() {
        Registry.current.BallInScoop[gameObject.name] = null;
    }

    void Update() {
        if (holdTimer <= 0) return;
        holdTimer -= Time.deltaTime;
        if (holdTimer > 0) return;
        // the ball may have been locked (destroyed) while it was held
        if (ball != null) Kick(ball);
        Registry.current.BallInScoop[gameObject.name] = null;
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag != "Player") return;
        ball = col.gameObject;
        ball.transform.position = transform.position;
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        holdTimer = HoldTime;
        // store the ball before counting: a listener may lock it right away
        Registry.current.BallInScoop[gameObject.name] = ball;
        Registry.current.ChangeValue(gameObject.name, 1);
    }

    public void SpawnBall(bool addToBallsInPlay) {
        if (addToBallsInPlay) Registry.current.ChangeValue("BallsInPlay", 1);
        Kick((GameObject)Instantiate(BallPrefab, transform.position, Quaternion.identity));
    }

    void Kick(GameObject kicked) {
        Rigidbody rb = kicked.GetComponent<Rigidbody>();
        // Clearing the velocity first keeps the kick from adding to any leftover speed.
        rb.velocity = Vector3.zero;
        rb.AddForce(transform.forward * Force);
    }
}
