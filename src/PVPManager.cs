using UnityEngine;

/// <summary>
/// Marks a versus battle: it sits on the gaming manager's object, and the result then skips the
/// result page.
/// </summary>
public class PVPManager : MonoBehaviour
{
}
