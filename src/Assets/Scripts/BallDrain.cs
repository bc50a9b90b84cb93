using UnityEngine;

/// <summary>
/// Destroys any balls which enter a trigger on the explicitly set GameObject.
/// </summary>
public class BallDrain : MonoBehaviour
{

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Destroy(col.gameObject);
            Registry.current.ChangeValue("BallsInPlay", -1);
            Debug.Log("Ball Drained, current BallsInPlay: " + Registry.current.GetValue("BallsInPlay"));
            // Other balls still on the table keep the game going, so only the last drained ball
            // leads to a new life or game over.
            if (Registry.current.GetValue("BallsInPlay") > 0) return;
            if(Registry.current.GetValue("BallNum") >= Registry.current.GetValue("MaxBallNum", 3))
            {
                //GAME OVER MAN, GAME OVER
                Registry.current.GameOver();
            }
            else {
                //otherwise, we're gonna add another ball.
                FindObjectOfType<BallSpawner>().NewLife();
            }
            
        }
    }
}
