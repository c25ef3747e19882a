/*
 * Drives a model-viewer screen that pages through a list of items of one type, shows a 3D model
 * and detail UI for the selected item, and passes buy, equip and upgrade actions to subclasses.
 * Navigation from the arrow methods, from the slider callback and from begin all goes through
 * Show. Show hands the current model over as the previous one, asks the subclass to Draw the new
 * one, starts the model animation and, 0.25 seconds later, hides and re-shows the detail UI. The
 * ui and goModel references come from the state context in onInitialized, so that must run before
 * begin or any navigation. Server replies to item changes arrive in equipmentUpdateCallback, which
 * updates the shared equipment list.
 */
using System;

using DG.Tweening;

using Prime31.StateKit;
using UnityEngine;
using LitJson;
public abstract class AbstractModelState : SKState<ModelStateManager>, IModelState
{
    #region Property

    /// <summary>
    /// Model controller taken from the context. Its animation methods run inside Show, and begin
    /// copies delayRotate into its Delay.
    /// </summary>
    public ModelController goModel;

    public float delayRotate = 2f;

    /// <summary>
    /// Set in onInitialized only while the application is playing; every UI access below depends on
    /// it.
    /// </summary>
    protected UIModelState ui { get; private set; }

    /// <summary>
    /// Zero-based position in the subclass item list, kept in the range 0..Amount-1 by Next,
    /// Previous and begin.
    /// </summary>
    protected int index { get; set; }

    /// <summary>
    /// Both model properties read and write fields on the UI object, so this state holds no model
    /// references of its own.
    /// </summary>
    protected Transform LastModel
    {
        get { return ui.PreviousModel; }
        set { ui.PreviousModel = value; }
    }

    protected Transform CurrentModel
    {
        get { return ui.CurrentModel; }
        set { ui.CurrentModel = value; }
    }

    protected bool IsTrial
    {
        get { return GameManager.TrialType == type; }
    }

    protected abstract ItemTypes type { get; }

    protected abstract int Amount { get; }

    protected abstract BaseItemModel Current { get; }

    #endregion

    #region Methods

    protected abstract void Draw();

    /// <summary>
    /// Stops at the last item: with Amount 5 and index 4 the clamp gives 4 again, so nothing is
    /// redrawn.
    /// </summary>
    public void Next()
    {
        var i = Mathf.Clamp(index + 1, 0, Amount - 1);
        if (index != i)
        {
            index = i;
            Show(() => goModel.ShowNext());
        }
    }

    public void Previous()
    {
        var i = Mathf.Clamp(index - 1, 0, Amount - 1);
        if (index != i)
        {
            index = i;
            Show(() => goModel.ShowPrevious());
        }
    }

    /// <summary>
    /// Order matters: the current model is saved as the previous one before Draw replaces
    /// CurrentModel, and then the animation runs. The detail UI is swapped only after the 0.25
    /// second timer, so it fades out and back in with the new item's data.
    /// </summary>
    private void Show(Action action)
    {
        LastModel = CurrentModel;
        Draw();

        action();

        ui.StartUpgradeUIDoTween();
        PersistentCoroutine.Timer(0.25f, () =>
        {
            Hide();
            OnShow();
        }).Start();
    }

    private void Hide()
    {
        OnHide();
    }

    private void showBack()
    {
        ui.UpgradeUIDoTween.Play(true, null);
    }

    /// <summary>
    /// Refresh runs first so subclass data is current before the name, slider and arrows are set;
    /// each arrow fades out at its own end of the list.
    /// </summary>
    protected virtual void OnShow()
    {
        Refresh();

        ui.lblName.text = Current.LocalizedName;
        ui.lblName._TweenAlpha(true, 0.25f);

        ui.modelsSlider.Show(index, type);

        ui.arrowLeft._TweenAlpha(index > 0, 0.25f);
        ui.arrowRight._TweenAlpha(index < Amount - 1, 0.25f);

        checkEquipedButton();
    }

    protected virtual void OnHide()
    {
        ui.lblName._TweenAlpha(false, 0.25f);

        ui.Stars._TweenAlpha(false, 0.25f);

        if (ui.FirstDetail)
        {
            ui.FirstDetail.gameObject.SetActive(false);
        }
    }

    protected virtual void Refresh()
    {
        ui.Ammo.parent._TweenAlpha(false, 0.25f);
    }

    /// <summary>
    /// An item above the player's level can still be bought, but only with diamonds converted from
    /// its cash price, and the unlock level is passed along. Otherwise cash is charged. Both paths
    /// call OnPurchase on success.
    /// </summary>
    public virtual void PurchaseWithCoins()
    {
        if (Current.UnlockLevel > GameManager.PlayerLevel)
        {
            GameManager.PurchaseActionWithDiamond(GameManager.ConverCashToDiamond(Current.CashPrice), OnPurchase, Current.UnlockLevel);
        }
        else
        {
            GameManager.PurchaseActionWithCash(Current.CashPrice, OnPurchase);
        }


    }

    public virtual void ShowFragmentView()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.FragmentViewPage);
        FragmentViewPage.Instance.ModelToView(Current);
    }

    public virtual void PurchaseWithDiamonds()
    {
        GameManager.PurchaseActionWithDiamond(GameManager.ConverCashToDiamond(Current.CashPrice), OnPurchase);
    }

    protected virtual void OnPurchase()
    {
        checkEquipedButton();

        GameManager.RefreshCups();
    }
    #endregion

    #region IUnityState Members

    /// <summary>
    /// Outside play mode nothing is wired, so ui and goModel stay unset.
    /// </summary>
    public override void onInitialized()
    {
        base.onInitialized();
        if (Application.isPlaying)
        {
            ui = _context.UIModel;

            goModel = _context.Model;

            OnHide();
        }
    }

    public override void begin()
    {
        
        base.begin();
        goModel.Delay = delayRotate;

        // The slider callback compares the picked index with the current one to choose the slide
        // direction; picking the current item does nothing.
        ui.modelsSlider.ShowModels = newIndex =>
            {
                if (index != newIndex)
                {
                    var isRight = index < newIndex;
                    index = newIndex;
                    if (isRight)
                    {
                        Show(() =>
                        {
                            goModel.ShowNext();
                        });
                    }
                    else
                    {
                        Show(() =>
                        {
                            goModel.ShowPrevious();
                        });
                    }
                }
            };
        // Clamps an index set by a subclass before calling begin, including -1, into range before
        // Show reads Current.
        index = Mathf.Clamp(index, 0, Amount - 1);

        Show(() =>
        {
            goModel.ShowSpecified();
        });
    }

    public override void end()
    {
        base.end();
        Hide();
    }

    public override void reason()
    {
    }

    public override void update(float deltaTime)
    {
    }
    #endregion

    public void notEnoughFragment()
    {
        belranex.UI.UIPopup.ShowAlert("msg-notEnoughFragment");
    }

    public void highestLevel()
    {
        belranex.UI.UIPopup.ShowAlert("msg-highestLevel");
    }

    /// <summary>
    /// The waiting indicator is closed first, so it ends on both error and success. On status 1 the
    /// returned equipment replaces the first stored entry with the same itemType, or is appended
    /// when none matches.
    /// </summary>
    public void equipmentUpdateCallback(WWW www)
    {
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get code error is :" + www.error);
        }
        else
        {
            ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
            if (response.status == 1)
            {
                string content = response.content;
                Equipment equipment = JsonMapper.ToObject<Equipment>(content);
                int count = ServerData.equipmentInstance.Count;
                bool replacemenNeeded = false;
                for (int i = 0; i < count; i++)
                {
                    if (equipment.itemType == ServerData.equipmentInstance[i].itemType)
                    {
                        replacemenNeeded = true;
                        ServerData.equipmentInstance[i] = equipment;
                        break;
                    }
                }
                if (!replacemenNeeded)
                {
                    ServerData.equipmentInstance.Add(equipment);
                }
            }
        }
    }

    #region Equipped

    public abstract void Equip(bool isEquiped, AllySlot slot = AllySlot.Null);

    public abstract void Upgrade(int buttonId);

    protected abstract void OnAdvance();

    protected abstract bool IsPurchased();

    protected abstract bool IsEquiped();

    protected virtual void enableEquipedButton()
    {
        ui.EnableButton(-1);
    }

    /// <summary>
    /// Buttons passed to EnableButton: 0 for items not yet bought, after the cash price is written;
    /// 1 (3 for allies) when owned but not equipped; enableEquipedButton when equipped.
    /// </summary>
    private void checkEquipedButton()
    {
        if (IsPurchased())
        {
            if (IsEquiped())
            {
                enableEquipedButton();
            }
            else
            {
                ui.EnableButton(this is AllyModelState ? 3 : 1);
            }
        }
        else
        {
            ui.cashPrice.text = Current.CashPrice.ToString("N0");
            ui.EnableButton(0);
        }
    }

    protected abstract void OnUpgrade();

    #endregion

    #region 刷新模型界面

    public abstract void RefreshModelView();

    #endregion
}
