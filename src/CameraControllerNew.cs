using UnityEngine;

/// <summary>
/// The gameplay camera; LevelManager points it at the chosen vehicle's plane.
/// </summary>
public class CameraControllerNew : MonoBehaviour
{
    public Transform target;
}
