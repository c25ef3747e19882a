// Stand-in for NGUI: UIRoot, the top of a UI hierarchy.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> s_list = new List<UIRoot>();

    void OnEnable() { s_list.Add(this); }

    void OnDisable() { s_list.Remove(this); }

    /// <summary>Sends the message to every object under every active root.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in s_list.ToArray())
            if (root) root.gameObject.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Screen pixels per UI unit: nothing is drawn, so there is no screen to scale to and one pixel is one unit.</summary>
    public static float GetPixelSizeAdjustment(GameObject go)
    {
        return 1f;
    }
}
