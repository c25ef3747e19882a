/*
 * Shows consumable items in the warehouse model view. Items load at initialization, the selected
 * item's prefab is drawn, and Refresh fills the description and stock panels from the current
 * ItemModel. A purchase adds one to stock, saves it through ItemsDataBase and refreshes. Equip,
 * upgrade and advance do nothing, and items report neither equipped nor purchased. A separate
 * callback handles a web response and replaces the stored account data.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;
using Prime31;

public class ItemModelState : AbstractModelState {
    private int Index => 0;

    protected override ItemTypes type => ItemTypes.Item;

    private ItemModel Item => Current as ItemModel;

    protected override int Amount => this._items.Length;

    /// <summary>
    /// Falls back to the first item when index is at or past Amount.
    /// </summary>
    protected override BaseItemModel Current => index < Amount ? _items[index] : _items[0];

    private bool _isLocked;

    private ItemModel[] _items;

    protected override void Draw() {
        GameObject original = Resources.Load<GameObject>(Item.Setting.PrefabPath);
        CurrentModel = original == null ? null : GameObjectUtils.Instantiate(original).transform;
        if (CurrentModel != null) {
            CurrentModel.SetParent(goModel.transform);
            CurrentModel.localScale = Vector3.one * Current.Scale;
            // Prefabs whose name starts with "Drone" sit 120 units lower than the others.
            CurrentModel.localPosition = original.name.StartsWith("Drone") ? new Vector3(-200f, -120f, 0f) : new Vector3(-200f, 0f, 0f);
            CurrentModel.localRotation = Quaternion.Euler(Vector3.up * 180f);
            CurrentModel.gameObject.SetActive(true);
        }
    }

    protected override void OnShow() {
        if (CurrentModel) {
            Layer.Set(CurrentModel.gameObject, UIMapState.UIModelLayer);
        }
        base.OnShow();
    }

    protected override void OnHide() {
        base.OnHide();
        NGUIExtension._TweenAlpha(ui.lblUnlockLevel.parent, false, 0.25f);
    }

    protected override void Refresh() {
        base.Refresh();
        RefreshItemDetails();
        // Unlike armor, an item's lock depends on player level alone.
        _isLocked = GameManager.PlayerLevel < Item.UnlockLevel;
        NGUIExtension._TweenAlpha(ui.lblUnlockLevel.parent, _isLocked, 0.25f);

        NGUIExtension._TweenAlpha(ui.Evaluation.parent, false, 0.25f);
        NGUIExtension._TweenAlpha(ui.Stars, false, 0.25f);
    }

    private void RefreshItemDetails() {
        // The localization key is "item-desc-" plus the trimmed prefab name. The description is
        // empty when the setting or its prefab name is missing.
        Item.Description = string.IsNullOrEmpty(Item.Setting == null ? null : Item.Setting.PrefabName) ? string.Empty : Localization.Get("item-desc-" + Item.Setting.PrefabName.Trim());
        ui.ThirdDetail.SetItemDetail(string.Empty, Item.Description, string.Empty, string.Empty, Item.Description);
        // The special panel shows the stock count with N0 separators.
        ui.SpecialDetail.SetItemDetail(string.Empty, Item.ItemsStock.ToString("N0"), string.Empty, string.Empty, string.Empty);
    }

    public override void Equip(bool isEquiped, AllySlot slot = AllySlot.Null) {
    }

    public override void Upgrade(int buttonId) {
    }

    protected override void OnUpgrade() { }

    protected override void OnPurchase() {
        UIModelState.Instance.SpecialDetail.ShowEffect();
        Item.ItemsStock += 1;
        ItemsDataBase.Instance.updatePurchasedItem(Item, equipmentUpdateCallback);
        Refresh();
    }

    /// <summary>
    /// The waiting indicator is ended in every case. On a transport error only a log is written.
    /// With status 1 the content is parsed as AccountGeneral, stored in ServerData.generalInstance,
    /// and GameManager is reset.
    /// </summary>
    public void updateReviveStoneCallback(WWW www) {

        UIManager.Instance.WaitingEnd();

        if (www.error != null) {
            DEBUG.Log("get group error is :" + www.error);
        } else {
            ResponseObj responseObj = JsonMapper.ToObject<ResponseObj>(www.text);
            if (responseObj.status == 1) {
                string jsonString = responseObj.content;
                AccountGeneral responseData = JsonMapper.ToObject<AccountGeneral>(jsonString);
                ServerData.generalInstance = responseData;

                GameManager.resetGameManager();
            }
        }
    }

    protected override void OnAdvance() { }

    protected override bool IsEquiped() {
        return false;
    }

    protected override bool IsPurchased() {
        return false;
    }

    public override void onInitialized() {
        if (Application.isPlaying) {
            base.onInitialized();
            _items = ItemsDataBase.Instance.GetAllItems();
        }
    }

    public override void begin() {
        UIModelState.Instance.CurrentModelState = this;
        // The starting index is replaced by the manager's selIndex whenever that is zero or more.
        index = Index - 1;
        if (ModelStateManager.Instance.selIndex >= 0)
            index = ModelStateManager.Instance.selIndex;
        base.begin();
    }

    public override void RefreshModelView() {
        Refresh();
    }
}
