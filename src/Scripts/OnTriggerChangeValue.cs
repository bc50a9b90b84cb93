using UnityEngine;

/// <summary>
/// Script used to count in the Registry when a ball enters this object's trigger, such as the shots on a ramp, a loop or a target.
/// </summary>
public class OnTriggerChangeValue : MonoBehaviour
{
    /// <summary>
    /// The name of the Registry value that we change when a ball enters.
    /// </summary>
    public string RegistryName = string.Empty;
    /// <summary>
    /// The amount we add to the Registry value each time.
    /// </summary>
    public long Amount = 1;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            Registry.current.ChangeValue(RegistryName, Amount);
        }
    }
}
