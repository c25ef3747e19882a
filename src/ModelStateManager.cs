/*
 * Owns the state machine that switches the warehouse model view between primary, secondary, armor,
 * ally, item and empty states. Awake sets the singleton, builds all states with the primary weapon
 * state as the initial one, and subscribes to the toggle-change message. Any toggle change
 * therefore enters the empty state, which in turn selects the state for the page's tab.
 */
using UnityEngine;
using Prime31.StateKit;

public class ModelStateManager : MonoBehaviour {
    public UIModelState UIModel;

    public ModelController Model;

    public SKStateMachine<ModelStateManager> StateMachine { get; private set; }

    public static ModelStateManager Instance { private set; get; }

    public int selIndex { set; get; }

    void Awake() {
        Instance = this;
        InitStateMachine();

        Messenger.AddListener(WarehouseViewPage.OnUIToggleChange, ChangeToEmptyState);
    }

    void InitStateMachine() {
        StateMachine = new SKStateMachine<ModelStateManager>(this, new PrimaryModelState());
        StateMachine.addState(new SecondaryModelState());
        StateMachine.addState(new ArmorModelState());
        StateMachine.addState(new AllyModelState());
        StateMachine.addState(new ItemModelState());
        StateMachine.addState(new EmptyModelState());
    }

    void ChangeToEmptyState() {
        StateMachine.changeState<EmptyModelState>();
    }

    /// <summary>
    /// Types without a case, such as Undefine, leave the current state unchanged.
    /// </summary>
    public void ChangeToSelectState(ItemTypes type){
		switch (type){
		case ItemTypes.PrimaryWeapon:
			StateMachine.changeState<PrimaryModelState>();

			break;
		case ItemTypes.SecondaryWeapon:
			StateMachine.changeState<SecondaryModelState>();

			break;
		case ItemTypes.Armor:
			StateMachine.changeState<ArmorModelState>();
			break;
		case ItemTypes.Ally:
			StateMachine.changeState<AllyModelState>();
			break;
		case ItemTypes.Item:
			StateMachine.changeState<ItemModelState>();
			break;
		default:
			break;
		}
	}

    /// <summary>
    /// Removes the listener added in Awake.
    /// </summary>
    public void OnDestroy() {
        Messenger.RemoveListener(WarehouseViewPage.OnUIToggleChange, ChangeToEmptyState);
    }
}
