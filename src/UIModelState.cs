/*
 * Routes the warehouse model screen's button presses to whichever IModelState is current, and
 * holds the screen's labels, sprites and tweens as public fields. Awake stores the single static
 * instance and subscribes to two Messenger events. A tab change rewrites the localized titles and
 * rebinds the component details. A refresh asks the current state to redraw. Most handlers do
 * nothing until other code sets CurrentModelState, and navigation and upgrades are ignored while
 * the model controller reports an animation.
 */
using UnityEngine;

public class UIModelState : MonoBehaviour
{
    public ModelController modelController;
    public ModelsSlider modelsSlider;
    public UISprite arrowLeft;
    public UISprite arrowRight;
    public UILabel lblName;
	public GameObject Stars;
    public UILabel lblUnlockLevel;
	public GameObject markEuipped;
    public UILabel cashPrice;

	public UILabel UpgradeTitle;
	public UILabel FirstCompoTitle;
	public UILabel SecondCompoTitle;
	public UILabel SpecialCompoTitle;

	public UILabel Evaluation;

	public UILabel Ammo;

	public UIProgressBar FragmentsProgress;
	public UILabel FragmentsLbl;

	public UILabel AdvancedBtnLbl;
    public UILabel AlreadyEquipLbl;

	public UIDOTweenPosition UpgradeUIDoTween;
    public UISprite[] AdvancedStars;

	public CompoController[] Compos;

	public CompoDetailInfo FirstDetail { get; private set; }
	public CompoDetailInfo SecondDetail { get; private set; }
	public CompoDetailInfo ThirdDetail { get; private set; }
	public CompoDetailInfo FourthDetail { get; private set; }
	public CompoDetailInfo SpecialDetail { get; private set; }

	private static UIModelState _instance;

	public static UIModelState Instance { get { return _instance; } private set { _instance = value; } }

    void Awake()
    {
        // Assigned on every Awake, so if two copies exist the last one to wake is the one Instance
        // returns.
        _instance = this;

		// Titles and details are all chosen from WarehouseViewPage.Instance.Tab, so that tab must
		// already hold the new value when this event fires.
		Messenger.AddListener(WarehouseViewPage.OnUIToggleChange, () =>
			{
				SetUpgradeTitle();
				SetFirstCompoTitle();
				SetSecondCompoTitle();
				SetSpecialCompoTitle();
				SetComponents();
			});

		Messenger.AddListener(WarehouseViewPage.OnUIRefresh, () =>
			{
				// The null check lets a refresh arriving before any state has been assigned pass
				// harmlessly.
				if (CurrentModelState != null)
					CurrentModelState.RefreshModelView();
			});
    }

	public Transform[] Buttons;
	public Transform CurrentModel { get; set; }
	public Transform PreviousModel { get; set; }
	public IModelState CurrentModelState { get; set; }
		

	/// <summary>
	/// While the model animates, a press is dropped rather than queued, so a quick second tap is
	/// lost.
	/// </summary>
	public void Next()
		{
			if (CurrentModelState != null && !modelController.IsModelAnimating())
				CurrentModelState.Next();
		}

	public void Previous()
		{
			if (CurrentModelState != null && !modelController.IsModelAnimating())
				CurrentModelState.Previous();
		}

	/// <summary>
	/// The upgrade buttons pass fixed indices 0 to 4 to IModelState.Upgrade, and cups are refreshed
	/// only when the upgrade call was actually made.
	/// </summary>
	public void FirstCompoUpgrade()
	{
		if (CurrentModelState != null && !modelController.IsModelAnimating()) {
			CurrentModelState.Upgrade(0);
			GameManager.RefreshCups();
		}
			
	}

	public void SecondCompoUpgrade()
	{
		if (CurrentModelState != null && !modelController.IsModelAnimating()) {
			CurrentModelState.Upgrade(1);
			GameManager.RefreshCups();
		}

	}

	public void ThirdCompoUpgrade()
	{
		if (CurrentModelState != null && !modelController.IsModelAnimating()) {
			CurrentModelState.Upgrade(2);
			GameManager.RefreshCups();
		}

	}

	public void FourthCompoUpgrade()
	{
		if (CurrentModelState != null && !modelController.IsModelAnimating()) {
			CurrentModelState.Upgrade(3);
			GameManager.RefreshCups();
		}		
	}

    public void SpecialCompoUpgrade()
    {
        if (CurrentModelState != null && !modelController.IsModelAnimating())
        {
            CurrentModelState.Upgrade(4);
            GameManager.RefreshCups();
        }
    }

    /// <summary>
    /// AllySlot.Null is passed for plain Equip, while EquipLeft and EquipRight pick a specific ally
    /// slot.
    /// </summary>
    private void doEquip(AllySlot slot = AllySlot.Null)
    {
        if (CurrentModelState != null)
            CurrentModelState.Equip(true, slot);
    }

	public void Equip()
	{
        doEquip(AllySlot.Null);
	}

    public void EquipLeft()
    {
        doEquip(AllySlot.Left);
    }

    public void EquipRight()
    {
        doEquip(AllySlot.Right);
    }

	/// <summary>
	/// Only an AllyModelState can be unequipped here, and unlike the upgrades this is not blocked
	/// during model animation.
	/// </summary>
	public void Disequip()
		{
		if (CurrentModelState != null && CurrentModelState is AllyModelState)
				CurrentModelState.Equip(false, AllySlot.Null);
		}

	public void PurchaseWithCoins()
	{
		if (CurrentModelState != null)
			CurrentModelState.PurchaseWithCoins();
	}

	public void PurchaseWithDiamonds()
	{
		if (CurrentModelState != null)
			CurrentModelState.PurchaseWithDiamonds();

	}

	/// <summary>
	/// Leaves exactly the button at buttonID active; an index outside the array, such as -1, hides
	/// every button.
	/// </summary>
	public void EnableButton(int buttonID)
	{
	
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].gameObject.SetActive(buttonID == i);			
		}	
	}

	public void ShowFragmentView()
	{
		if (CurrentModelState != null)
			CurrentModelState.ShowFragmentView();
	}

	private void SetUpgradeTitle()
	{
		if (UpgradeTitle != null)
		{
			// A tab not listed in the switch leaves the previous title text in place.
			switch (WarehouseViewPage.Instance.Tab)
			{
			case ItemTypes.PrimaryWeapon:
			case ItemTypes.SecondaryWeapon:				
				UpgradeTitle.text = Localization.Get("wh-title-WeaponUpgrade");
				break;
			case ItemTypes.Armor:
				UpgradeTitle.text = Localization.Get("wh-title-ArmorUpgrade");
				break;
			case ItemTypes.Ally:
				UpgradeTitle.text = Localization.Get("wh-title-AllyUpgrade");				
				break;
			case ItemTypes.Item:
				UpgradeTitle.text = Localization.Get("wh-title-ItemDesc");				
				break;
			}			
		}
	}

	private void SetSpecialCompoTitle()
	{
		if (SpecialCompoTitle != null)
		{
			switch (WarehouseViewPage.Instance.Tab)
			{
			case ItemTypes.PrimaryWeapon:
			case ItemTypes.SecondaryWeapon:
				SpecialCompoTitle.text = Localization.Get("wh-lbl-WeaponFragment");
				break;
			case ItemTypes.Armor:
				SpecialCompoTitle.text = Localization.Get("wh-lbl-ArmorFragment");
				break;
			case ItemTypes.Ally:
				SpecialCompoTitle.text = Localization.Get("wh-lbl-AllyFragment");				
				break;
			case ItemTypes.Item:
				SpecialCompoTitle.text = Localization.Get("wh-lbl-ItemNum");				
				break;
			}
		}
	}

	private void SetFirstCompoTitle()
	{
		if (FirstCompoTitle != null)
		{
			switch (WarehouseViewPage.Instance.Tab)
			{
			case ItemTypes.PrimaryWeapon:
			case ItemTypes.SecondaryWeapon:
				FirstCompoTitle.text = Localization.Get("wh-lbl-Weapon1");				
				break;
			case ItemTypes.Armor:
				FirstCompoTitle.text = Localization.Get("wh-lbl-Armor1");
				break;
			case ItemTypes.Ally:
				FirstCompoTitle.text = Localization.Get("wh-lbl-Ally1");
				break;
			    // The Item tab deliberately leaves this title unchanged, as SetSecondCompoTitle
			    // does too.
			    case ItemTypes.Item:
			    break;
			}
		}
	}

    /// <summary>
    /// Both branches set the label to "!", so only the red dot's visibility depends on show.
    /// </summary>
    public void SetReddot(bool show)
    {
        if (show)
        {
            FragmentReddot.SetActive(true);
            FragmentReddotLabel.text = "!";
        }
        else
        {
            FragmentReddot.SetActive(false);
            FragmentReddotLabel.text = "!";
        }
    }

	private void SetSecondCompoTitle()
	{
		if (SecondCompoTitle != null)
		{
			switch (WarehouseViewPage.Instance.Tab)
			{
			case ItemTypes.PrimaryWeapon:
			case ItemTypes.SecondaryWeapon:
				SecondCompoTitle.text = Localization.Get("wh-lbl-Weapon2");				
				break;
			case ItemTypes.Armor:
				SecondCompoTitle.text = Localization.Get("wh-lbl-Armor2");
				break;
			case ItemTypes.Ally:
				SecondCompoTitle.text = Localization.Get("wh-lbl-Ally2");
				break;
			case ItemTypes.Item:
				break;
			}
		}
	}       

	private void SetComponents()
	{
		// Null entries are skipped here, but the lines after this loop index Compos[0], [1] and
		// [2] directly, and Compos[3] for the Item tab, so those slots must be filled.
		for (int i = 0; i < Compos.Length; i++)
		{
			if (Compos[i] != null)
			Compos[i].SetCompo();
		}

		FirstDetail = Compos[0].CompoDetail[0];
		SecondDetail = Compos[1].CompoDetail[0];


		// Details not set for the current tab keep their earlier values; for example, switching
		// from a weapon tab to Armor sets ThirdDetail to Compos[2].CompoDetail[2] but leaves
		// FourthDetail pointing at the weapon detail.
		switch (WarehouseViewPage.Instance.Tab)
		{
		case ItemTypes.PrimaryWeapon:
		case ItemTypes.SecondaryWeapon:
			// Compos[2] carries the per-tab entries: weapons use 0 and 1, Armor uses 2, Ally uses
			// 3 and Item uses 4, so its CompoDetail needs at least five entries.
			ThirdDetail = Compos[2].CompoDetail[0];
			FourthDetail = Compos[2].CompoDetail[1];
			break;
		case ItemTypes.Armor:
			ThirdDetail = Compos[2].CompoDetail[2];
			break;
		case ItemTypes.Ally:
			ThirdDetail = Compos[2].CompoDetail[3];
			break;
		case ItemTypes.Item:
			ThirdDetail = Compos[2].CompoDetail[4];
			SpecialDetail = Compos[3].CompoDetail[0];
			break;
		}
	}

	public ParticleSystem psGunAdvanced;

    public UIDOTweenPosition upgradeDetailDOTween;
    public GameObject FragmentReddot;
    public UILabel FragmentReddotLabel;

    public bool OnlyRefreshData = false;

	public void OnAdvance()
	{

		// Stopping first makes a repeated advance restart the effect from the beginning, and
		// Play(true) restarts child systems as well.
		if(psGunAdvanced){
			psGunAdvanced.Stop();
			psGunAdvanced.Play(true);
		}

	}

    /// <summary>
    /// Plays the tween with false, then 0.1 seconds after it completes showBack plays it with true.
    /// Invoke finds showBack by its name string, so renaming that method silently breaks the return
    /// step.
    /// </summary>
    public void StartUpgradeUIDoTween()
    {
        UpgradeUIDoTween.Play(false, () =>
            {
                Invoke("showBack", 0.1f);
            });
    }

    private void showBack()
    {
        UpgradeUIDoTween.Play(true, null);
    }
}
