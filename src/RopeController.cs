using System.Collections;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// A rope that troops slide down: it unrolls for Duration seconds, then becomes the spawn point of
/// the wave's AI and broadcasts the finish message; pulled up, it rolls back into its pool.
/// </summary>
public class RopeController : MonoBehaviour
{
    public float Duration = 1f;

    public void DoScaleTo(string finishMsg)
    {
        StartCoroutine(ScaleTo(finishMsg));
    }

    IEnumerator ScaleTo(string finishMsg)
    {
        transform.localScale = new Vector3(1f, 0f, 1f);
        yield return new WaitForSeconds(Duration);
        transform.localScale = Vector3.one;
        WaveEventManager.Instance.RopeInstance = transform;
        Messenger.Broadcast(finishMsg);
    }

    public void DoScaleFrom()
    {
        StartCoroutine(ScaleFrom());
    }

    IEnumerator ScaleFrom()
    {
        yield return new WaitForSeconds(Duration);
        transform.localScale = new Vector3(1f, 0f, 1f);
        PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].Despawn(transform);
    }
}
