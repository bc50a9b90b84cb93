/*
 * Counts LifeSpan down each frame and destroys its GameObject at zero or below.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    public float LifeSpan = 3.0f;
    void Update()
    {
        LifeSpan -= Time.deltaTime;
        if (LifeSpan <= 0)
        {
            Destroy(gameObject);
        }
    }
}
