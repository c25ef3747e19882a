/*
 * Fills an NGUI grid with one sprite per showcase item of a type, reusing clones from earlier
 * calls, and centers the scroll view on a chosen index. When the centered child changes, it
 * enlarges that child and reports its index, read back from the object's name, through ShowModels.
 * Red-dot badges are set when the list is built and refreshed in Update after RefreshReddot asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class ModelsSlider : MonoBehaviour
{
    public UISprite Sprite;
    public UIGrid Grid;
    public UIScrollView Slider;
    public Action<int> ShowModels;
    public float ScaleOnCenter = 1;

    private bool _onCenterEvent;
    private Transform _gridTrans;
    private ItemTypes _itemType;

    private bool _needRefreshDot;
    private bool _isArmorType;

    private readonly Dictionary<int, UISprite> _cachedBguiSprites = new Dictionary<int, UISprite>();

    public Transform CachedUiGridTransform
    {
        get { return _gridTrans ?? (_gridTrans = Grid.transform); }
    }

    /// <summary>
    /// The template sprite stays hidden; only its clones appear in the grid.
    /// </summary>
    private void Awake()
    {
        Sprite.gameObject.SetActive(false);
    }

    public void Show(int current, ItemTypes type)
    {
        _needRefreshDot = false;

        // The center callback is attached only when none is set yet.
        if (Slider.centerOnChild && Slider.centerOnChild.onCenter == null)
            Slider.centerOnChild.onCenter = OnCenter;

        _itemType = type;
        _isArmorType = type == ItemTypes.Armor;
        var models = ItemsDataBase.Instance.GetAllItemsByShowcase(type);
        // ShowModels is muted while the list is rebuilt and centered, so any OnCenter call made
        // during CenterOn only rescales and does not report.
        _onCenterEvent = false;
        CreateModelSprite(_cachedBguiSprites.Count, models);
        Grid.Reposition();
        Slider.centerOnChild.CenterOn(_cachedBguiSprites[current].transform);
        _onCenterEvent = true;
    }

    /// <summary>
    /// start is the number of cached clones. Clones are created only for indices past it, and
    /// cached ones beyond the model count are hidden. For example, 10 cached and 6 models hides
    /// clones 6 to 9, while 4 cached and 6 models creates clones 4 and 5.
    /// </summary>
    void CreateModelSprite(int start, BaseItemModel[] models)
    {
        for (int i = start; i < models.Length; i++)
        {
            var clone = Instantiate(Sprite);
            var trans = clone.cachedTransform;
            trans.SetParent(CachedUiGridTransform);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.gameObject.SetActive(true);
            _cachedBguiSprites.Add(i, clone);
        }

        for (int i = 0; i < start; i++)
            _cachedBguiSprites[i].cachedGameObject.SetActive(i < models.Length);

        var dots = ReddotManager.Instance.CheckWarehouseDotByType(this._itemType);
        for (int i = 0; i < models.Length; i++)
        {
            var item = _cachedBguiSprites[i];
            // The index goes first as two digits; for example, 7 becomes "07-…", which OnCenter
            // parses to get the index back.
            item.name = string.Format("{0:D2}-{1}|{2}", i, models[i].PName, models[i].EName);
            item.spriteName = models[i].PName;

            var sliderItem = item.GetComponent<SliderItem>();
            if (sliderItem == null) continue;
            // A badge shows the count only when the dot map holds a positive number for the item's
            // ID.
            if (dots.ContainsKey(models[i].ID) && dots[models[i].ID]>0)
            {
                sliderItem.Reddot.SetActive(true);
                sliderItem.ReddotLabel.text = dots[models[i].ID].ToString();
            }
            else
            {
                sliderItem.Reddot.SetActive(false);
            }
        }
    }

    private void OnCenter(GameObject centeredObject)
    {
        foreach (var iterator in _cachedBguiSprites)
        {
            iterator.Value.transform.DOScale(Vector3.one, 0.25f);
        }

        centeredObject.transform.DOScale(Vector3.one * ScaleOnCenter, 0.25f);

        if (_onCenterEvent && ShowModels != null)
            ShowModels(int.Parse(centeredObject.name.Substring(0, 2)));
    }

    /// <summary>
    /// The dot refresh runs on every 30th frame, only after RefreshReddot and once ReddotManager is
    /// ready. It reads clones by index, so it relies on Show having built them for the current
    /// type.
    /// </summary>
    void Update()
    {
        if ((Time.frameCount % 30 == 0) && _needRefreshDot && ReddotManager.Instance.IsReady)
        {
            var models = ItemsDataBase.Instance.GetAllItemsByShowcase(_itemType);

            var dots = ReddotManager.Instance.CheckWarehouseDotByType(this._itemType);
            for (int i = 0; i < models.Length; i++)
            {
                var item = _cachedBguiSprites[i];
                var sliderItem = item.GetComponent<SliderItem>();
                if (sliderItem != null)
                {
                    if (dots.ContainsKey(models[i].ID) && dots[models[i].ID] > 0)
                    {
                        sliderItem.Reddot.SetActive(true);
                        sliderItem.ReddotLabel.text = dots[models[i].ID].ToString();
                    }
                    else
                    {
                        sliderItem.Reddot.SetActive(false);
                    }
                }
            }

            _needRefreshDot = false;
        }

    }

    /// <summary>
    /// This only marks the request; Update does the work.
    /// </summary>
    public void RefreshReddot()
    {
        _needRefreshDot = true;
    }

}
