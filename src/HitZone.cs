using UnityEngine;

/// <summary>
/// A part of a body or object that shots and blasts can hit; it hands each hit to the owner
/// above it, and damage there is multiplied by DamageModifier. A shot strikes it when it passes
/// within Radius of its position.
/// </summary>
public class HitZone : MonoBehaviour
{
    public E_BodyPart BodyPart = E_BodyPart.Body;

    public float DamageModifier = 1f;

    public float Radius = 0.5f;

    public IHitZoneOwner Owner { get; private set; }

    protected virtual void Awake()
    {
        Owner = GetComponentInParent<IHitZoneOwner>();
        HitDetection.Zones.Add(this);
    }
}
