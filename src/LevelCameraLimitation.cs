/*
 * Registers each instance in a static map keyed by its own Transform, so a level's transform leads
 * to its camera rotation limits.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCameraLimitation : MonoBehaviour {
    // Rotation Angle Limitation
    public Vector2 RotationYLimit = new Vector2(90f, -90f);
    public Vector2 RotationXLimit = new Vector2(-360f, 360f);
    // Level Transform as Key
    public static Dictionary<Transform, LevelCameraLimitation> LevelLimitations = new Dictionary<Transform, LevelCameraLimitation>();

    void Awake() {
        // Add throws if a second instance on the same transform wakes; nothing here removes
        // entries.
        LevelLimitations.Add(transform, this);
    }
    
    public void SetLimitations() {
        
    }
}
