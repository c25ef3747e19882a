using UnityEngine;

public class ServerGroupItem : MonoBehaviour
{
	/// <summary>
	/// Assigned from outside; this class never reads it.
	/// </summary>
	public int index;

	// Use this for initialization
	public void Start ()
	{
	
	}

	// Update is called once per frame
	public void Update ()
	{
	
	}
}
