using UnityEngine;

/// <summary>
/// The player's flight. Flying stays off until the player reaches a Flystart trap.
/// </summary>
public class PlaneController : MonoBehaviour
{
    public static PlaneController instance;
    public bool allowFlying;

    void Awake()
    {
        instance = this;
    }
}
