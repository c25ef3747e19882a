/*
 * Primary weapon state; begin registers itself as current only when the UI model state exists.
 */
using UnityEngine;

public class PrimaryModelState : AbstractGunModelState {
	protected override ItemTypes type {
		get { return ItemTypes.PrimaryWeapon; } 
	}

	public override void begin()
	{
		if (UIModelState.Instance) {
			UIModelState.Instance.CurrentModelState = this;
			base.begin();
		}
	}
}
