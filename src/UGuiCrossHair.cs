using UnityEngine;

/// <summary>
/// The crosshair: each frame it keeps the valid enemy nearest to the view's centre, and tells
/// whether it rests on an enemy.
/// </summary>
public class UGuiCrossHair : TrackEnemy
{
    public static AgentEnemy ClosestTarget { get; private set; }

    void Update()
    {
        ClosestTarget = TrackClosest();
    }

    public bool IsAimEnemy()
    {
        RaycastHit hit;
        return Physics.Raycast(fpsCamera.position, fpsCamera.forward, out hit, Mathf.Infinity, Layer.Mask.CrosshairBlockers)
            && hit.collider.gameObject.layer == Layer.Enemy;
    }
}
