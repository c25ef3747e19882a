/*
 * Gives a weapon prefab inspector-assigned references to its fire point and effect, readable by
 * anyone but settable only inside this class.
 */
using UnityEngine;

public class WeaponModel : MonoBehaviour
{
    [SetProperty("FirePoint")]
    [SerializeField]
    private Transform _FirePoint = null;

    [SerializeField]
    [SetProperty("WeaponEffect")]
    private WeaponEffectBase _WeaponEffect = null;

    public Transform FirePoint
    {
        get { return _FirePoint; }
        private set { _FirePoint = value; }
    }

    public WeaponEffectBase WeaponEffect
    {
        get { return _WeaponEffect; }
        private set { _WeaponEffect = value; }
    }
}
