using UnityEngine;

/// <summary>
/// The game's physics and render layers, and the masks its rays use.
/// </summary>
public static class Layer
{
    public static int Enemy
    {
        get { return LayerMask.NameToLayer("Enemy"); }
    }

    public static class Mask
    {
        /// <summary>What hides an enemy's head from the crosshair: the level itself.</summary>
        public static int CrosshairBlockers
        {
            get { return LayerMask.GetMask("Default"); }
        }

        /// <summary>What an ally's shot hits first: the level or an enemy.</summary>
        public static int FriendlyBulletBlockersForAlly
        {
            get { return LayerMask.GetMask("Default", "Enemy"); }
        }
    }

    public static void Set(this GameObject go, int layer, bool recursive = false)
    {
        go.layer = layer;
        if (recursive)
        {
            foreach (Transform child in go.transform)
            {
                child.gameObject.Set(layer, true);
            }
        }
    }
}
