using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Queued path request; the result list is handed back through storeRef.
/// </summary>
public class QueuePath {
	// Start Pos and End Pos
	public Vector3 startPos;
	public Vector3 endPos;

	// Pointer to the Function that Called us, so that we can store the computed Path in it!
	public Action<List<Vector3>> storeRef;

	public QueuePath(Vector3 sPos, Vector3 ePos, Action<List<Vector3>> theRefMethod) {
		this.startPos = sPos;
		this.endPos = ePos;
		this.storeRef = theRefMethod;
	}
}
