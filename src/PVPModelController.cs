/*
 * A ModelController variant that shows a single model supplied through SetModel, positions it with
 * no previous model, skips rotation, and destroys the model's GameObject when this component is
 * disabled.
 */
using UnityEngine;

public class PVPModelController : ModelController
{
	protected override void Prepare()
	{
		// Clearing the previous model first makes the hide position below always fall back to
		// Vector3.zero.
		_previousModel = null;
		
		_showPosition = _currentModel != null ? _currentModel.position : Vector3.zero;
		_hidePosition = _previousModel != null ? _previousModel.position : Vector3.zero;
	}
	
	protected override void StartRotate()
	{
	}

	public override void ShowSpecified()
	{
		base.ShowSpecified();
	}

	public void SetModel(Transform model)
	{
		_currentModel = model;
	}

	/// <summary>
	/// The model given to SetModel is destroyed here on disable, so it cannot be reused after this
	/// component is disabled.
	/// </summary>
	private void OnDisable()
	{
		if (_currentModel != null)
		{
			DestroyObject(_currentModel.gameObject);
		}
	}
}
