/*
 * Controls the warehouse page: a tab bar with a toggle for each item type, red-dot counters per
 * type, and back navigation. Changing Tab broadcasts OnUIToggleChange, and RefreshModelView
 * broadcasts OnUIRefresh, which other listeners handle. selIndex is mirrored into
 * ModelStateManager. Red dots are refreshed on show when ReddotManager is ready; otherwise Update
 * retries until it is.
 */
using UnityEngine;

public class WarehouseViewPage : BasePrimaryViewPage
{
    public static string OnUIToggleChange = "OnWarehouseToggleChange";
    public static string OnUIRefresh = "OnWarehouseUIRefresh";
    public static WarehouseViewPage Instance { get; private set; }


    /// <summary>
    /// Indexed by the integer value of ItemTypes, so the array order must follow that enum.
    /// </summary>
    public UIToggle[] uiToggles;

    private ItemTypes _tab;
    private int _selIndex = -1;
    public GameObject PrimaryReddot;
    public UILabel PrimaryReddotLabel;
    public GameObject SecondaryReddot;
    public UILabel SecondaryReddotLabel;
    public GameObject AllyReddot;
    public UILabel AllyReddotLabel;
    public GameObject ArmorReddot;
    public UILabel ArmorReddotLabel;

    public bool NeedRefreshDot = true;
    public int FromIndex { get; set; }
    public bool IsShowingFragmentView = false;

    public int selIndex {
        get { return _selIndex; }
        set {
            _selIndex = value;
            ModelStateManager.Instance.selIndex = _selIndex;
        }
    }

    public void RefreshModelView() {
        Messenger.Broadcast(OnUIRefresh);
    }

    /// <summary>
    /// The setter broadcasts on every assignment, even when the tab does not change.
    /// </summary>
    public ItemTypes Tab { get { return _tab; } private set {
            _tab = value;
            Messenger.Broadcast(OnUIToggleChange);
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public override void OnShow()
    {
        base.OnShow();
        NeedRefreshDot = true;
        AllyUIPoseBehaviour.IsWarehousePage = true;
        if (ReddotManager.Instance.IsReady)
        {
            RefreshDot();
            NeedRefreshDot = false;
        }
        if (IsShowingFragmentView) {
            UIManager.Instance.OpenPopPage(UIManager.Instance.FragmentViewPage);
        }
    }
    
    public override void OnHide()
    {
        AllyUIPoseBehaviour.IsWarehousePage = false;
        base.OnHide();
    }
    
    
    void Update() {
        // Checks only every 30th frame, about twice a second at 60 fps, and stops once a refresh
        // has happened.
        if (Time.frameCount % 30 == 0 && NeedRefreshDot)
        {
            if (ReddotManager.Instance.IsReady)
            {
                RefreshDot();
                NeedRefreshDot = false;
            }
        }
    }

    public void RefreshDot() {
        int primaryDot = ReddotManager.Instance.CheckAllDotByType(ItemTypes.PrimaryWeapon);
        // Each badge shows only for a nonzero count, but its label is updated either way.
        PrimaryReddot.SetActive(primaryDot != 0);
        PrimaryReddotLabel.text = primaryDot.ToString();
        int secondaryDot = ReddotManager.Instance.CheckAllDotByType(ItemTypes.SecondaryWeapon);
        SecondaryReddot.SetActive(secondaryDot != 0);
        SecondaryReddotLabel.text = secondaryDot.ToString();
        int allyDot = ReddotManager.Instance.CheckAllDotByType(ItemTypes.Ally);
        AllyReddot.SetActive(allyDot != 0);
        AllyReddotLabel.text = allyDot.ToString();
        int armorDot = ReddotManager.Instance.CheckAllDotByType(ItemTypes.Armor);
        ArmorReddot.SetActive(armorDot != 0);
        ArmorReddotLabel.text = armorDot.ToString();
    }

    public void SetToggle(ItemTypes type) {
        // If the toggle is already on, turning it on again raises no change, so the tab is
        // assigned directly. Otherwise the tab is left for OnToggle to set when the toggle turns
        // on.
        if (uiToggles[(int)type].value)
        {
            Tab = type;
        }
        uiToggles[(int)type].value = true;
    }

	public void OnToggle () {
		// Toggles turning off are ignored. The sender is matched to a tab by its object name.
		if(UIToggle.current.value) {
			if(uiToggles[(int)ItemTypes.PrimaryWeapon].name.Equals(UIToggle.current.name)) {
				Tab = ItemTypes.PrimaryWeapon;
			}
			else if(uiToggles[(int)ItemTypes.SecondaryWeapon].name.Equals(UIToggle.current.name)) {
				Tab = ItemTypes.SecondaryWeapon;
			}
			else if(uiToggles[(int)ItemTypes.Armor].name.Equals(UIToggle.current.name)) {
				Tab = ItemTypes.Armor;
			}
			else if(uiToggles[(int)ItemTypes.Ally].name.Equals(UIToggle.current.name)) {
				Tab = ItemTypes.Ally;
			}
            else if (uiToggles[(int)ItemTypes.Item].name.Equals(UIToggle.current.name))
            {
                Tab = ItemTypes.Item;
            }
		}
	}

    public void OnBtnBackClick() {
        // FromIndex 1 returns to the main page and any other value to the prepare page. The
        // selection is cleared afterwards.
        if (FromIndex == 1)
        {
            UIManager.Instance.TranslatePage(this, UIManager.Instance.MainPage);
        }
        else 
        {
            UIManager.Instance.TranslatePage(this, UIManager.Instance.PrepareViewPage);
        }
        selIndex = -1;
    }
}
