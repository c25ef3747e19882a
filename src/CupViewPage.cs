/*
 * Lists one pooled cell per entry from GameManager.GetAllCups in a scrolling grid. Each OnShow
 * despawns the grid's current children, spawns a cell per cup with its level and title, then
 * repositions the grid and resets the scroll. A list of the spawned items lets OnEnable blank
 * their labels before the next fill.
 */
using System;
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using Assets._Assets_.Scripts.UI.TweenUI;
using DG.Tweening;
using UnityEngine;

public class CupViewPage : BasePrimaryViewPage
{
    public UIGrid CupItemList;
    readonly List<CupViewItem> _cachedCupItem = new List<CupViewItem>();

    public override void OnShow()
    {
        base.OnShow();

        // Because this runs after base.OnShow, the list is rebuilt each time the show tween
        // completes, not when Show is called.
        RemoveAllItems();
        foreach (var cup in GameManager.GetAllCups())
        {
            // Every cell is given index 0, so every cell is named "item0".
            AddItem(0, cup.Value, cup.Key);
        }
        CupItemList.Reposition();
        CupItemList.GetComponent<UIScrollView>().ResetPosition();
    }

    void AddItem(int index, int level, string title)
    {
        var go = UIPrefabPoolManager.Spawn("CupViewItem");
        var item = go.GetComponent<CupViewItem>();
        item.SetValue(level, title);
        item.name = "item" + index;
        item.transform.SetParent(CupItemList.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        // A pooled object can come back on a later fill, so it is removed first to keep one entry
        // per object in the list.
        if (_cachedCupItem.Contains(item))
        {
            _cachedCupItem.Remove(item);
        }

        _cachedCupItem.Add(item);
    }

    void RemoveAllItems()
    {
        // The outer loop repeats the detach-and-despawn pass until the grid has no children left.
        while (CupItemList.transform.childCount > 0)
        {
            foreach (Transform child in CupItemList.transform)
            {
                child.SetParent(null);
                UIPrefabPoolManager.Despawn(child.gameObject);
            }
        }
    }

    void OnEnable()
    {
        // OnEnable fires from SetActive(true) in Show, before OnShow refills the grid, so old
        // cells show blank labels during the show delay.
        if (_cachedCupItem.Count <= 0)
        {
            return;
        }
        foreach (var item in _cachedCupItem)
        {
            item.Title.text = string.Empty;
            item.NextDemage.text = string.Empty;
            item.Progress.text = string.Empty;
        }
    }
}
