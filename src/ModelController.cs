/*
 * Animates the switch between the previous and current viewer models read from UIModelState. The
 * new model slides in from one side or from above, and the old one slides out and is then
 * destroyed, or is destroyed at once for the top-down switch. Each switch also restarts a slow,
 * endless spin of the new model, and IsModelAnimating reports whether the slide tweens are still
 * playing.
 */
using UnityEngine;
using DG.Tweening;

public class ModelController : MonoBehaviour {

    protected Transform _currentModel;
    protected Transform _previousModel;
    protected Vector3 _showPosition;
    protected Vector3 _hidePosition;
    protected Tween _showTween;
    protected Tween _hideTween;
    protected Tween _rotateTweener;
		protected bool isDownTween;
    /// <summary>
    /// These offsets are added to model positions to form the start and end points of the slides.
    /// </summary>
    protected Vector3 _positionLeft = 750f * Vector3.left;
    protected Vector3 _positionRight = 750f * Vector3.right; 
    protected Vector3 _positionTop = 150f * Vector3.up;
    protected Vector3 _positionBottom = 450f * Vector3.down; 
    /// <summary>
    /// At 36 degrees per second, one 36000-degree pass lasts 1000 seconds, and it is repeated 100
    /// times.
    /// </summary>
    protected Vector3 _rotateVector = new Vector3(0f, 36000f ,0f);

		public float Delay{get;set;}
    
		protected virtual void Prepare()
		{
			_currentModel = UIModelState.Instance.CurrentModel;
			_previousModel = UIModelState.Instance.PreviousModel;
			_showPosition = _currentModel ? _currentModel.position : Vector3.zero;
			_hidePosition = _previousModel ? _previousModel.position : Vector3.zero;
		}

		/// <summary>
		/// The new model enters from 750 units to the right and the old one leaves 750 units to the
		/// left, each keeping its own local height.
		/// </summary>
		public virtual void ShowNext()
		{
				Prepare ();

				_showPosition += _positionRight;
				_hidePosition += _positionLeft;

				isDownTween = false;

				if (_currentModel) {
					_showPosition.y = _currentModel.localPosition.y;	
				}

				if (_previousModel) {
					_hidePosition.y = _previousModel.localPosition.y;
				}		
				
				ShowCurrentModel ();
		}

		/// <summary>
		/// This mirrors ShowNext: the new model enters from the left and the old one leaves to the
		/// right.
		/// </summary>
		public virtual void ShowPrevious()
		{
				Prepare ();

				_showPosition += _positionLeft;
				_hidePosition += _positionRight;

				isDownTween = false;

				if (_currentModel) {
					_showPosition.y = _currentModel.localPosition.y;	
				}

				if (_previousModel) {
					_hidePosition.y = _previousModel.localPosition.y;
				}

				ShowCurrentModel ();
		}

		/// <summary>
		/// The new model drops in from 150 units above, and the old one is destroyed without a
		/// slide because isDownTween is set.
		/// </summary>
		public virtual void ShowSpecified()
		{
				Prepare ();

				_showPosition += _positionTop;
				_hidePosition += _positionBottom;

				isDownTween = true;
				
				ShowCurrentModel ();
		}
		
    private void ShowCurrentModel()
    {
			if (_currentModel != null) {
						// From() makes the tween start at _showPosition and end where the model
						// already sits, over one second.
						_showTween = _currentModel.DOLocalMove (_showPosition, 1f).From ().SetEase (Ease.OutSine).
					OnKill (() => {
								   _showTween = null;				
						   });
			}
			if (_previousModel != null) {

					if(isDownTween)
					{
						DestroyModel ();
					}
					else if ( _previousModel != null) {
							// OnKill and OnComplete both destroy the model this tween moves, even after
							// a later switch replaced _previousModel, so it may be passed to
							// DestroyObject twice.
							Transform hidden = _previousModel;
							// hidden captures this model, so both callbacks destroy the model this
							// tween moved.
							_hideTween = _previousModel.DOLocalMove (_hidePosition, 0.75f).SetEase (Ease.OutSine).
								OnKill (() => {
										   _hideTween = null;

						           		DestroyObject (hidden.gameObject);
								   }).
								OnComplete (() => DestroyObject (hidden.gameObject));
					}
			}

			StartRotate();
    }

    private void DestroyModel()
    {
			DestroyObject (_previousModel.gameObject);
    }

    /// <summary>
    /// Kills any running spin before starting a new one after Delay.
    /// </summary>
    protected virtual void StartRotate()
    {
			if (_rotateTweener != null) {
					_rotateTweener.Kill ();
			}
			if (_currentModel != null) {
					_rotateTweener = _currentModel.DOLocalRotate (_rotateVector, 36f, RotateMode.FastBeyond360).SetSpeedBased (true).SetDelay (Delay).SetEase (Ease.Linear).SetLoops (100).
												OnKill (() => {
										   			   _rotateTweener = null;
									   			   });
			}
    }
    
    public bool IsModelAnimating()
    {
            if (_showTween != null && _showTween.IsPlaying()) {
                return true;
            }
            if (_hideTween != null && _hideTween.IsPlaying()) {
                return true;
            }
            return false;
    }
}
