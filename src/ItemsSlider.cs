/*
 * Paged slider that draws one background sprite per page in a grid and reports the selected page.
 * Show sizes the track for a page count and places the handle without raising events. Later slider
 * moves go through OnChange, which fires onChange and ShowItems only when the rounded page
 * changes. Background sprites are cloned from bgSprite on demand and cached by page number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemsSlider : MonoBehaviour
{
	public UISprite bgSprite;
	public UIWidget bgWidget;
	public UIGrid grid;
	public UISlider slider;

	private bool onChangeEvent;
	
	/// <summary>
	/// Key 0 is the original bgSprite; clones fill keys 1 upward and are reused across Show calls.
	/// </summary>
	private Dictionary<int, UISprite> cachedBGUISprites = new Dictionary<int, UISprite>();
	
	public EventDelegate onChange = new EventDelegate();
	public EventDelegate onCenter = new EventDelegate();
	
	private Transform gridTrans;
	public Transform cachedUIGridTransform { get { if (gridTrans == null) { gridTrans = grid.transform; } return gridTrans; } }
	
	/// <summary>
	/// Last page reported, so repeated slider events for the same step are dropped.
	/// </summary>
	private int lastIndex = -1;
	
	public Action<int> ShowItems;
	
	void Awake()
	{
		cachedBGUISprites.Add(0, bgSprite);
		EventDelegate.Add(slider.onChange, OnChange);
	}

	public void Show(int current, int length)
	{
        // With one page or none, the slider is hidden and nothing else is touched, including
        // lastIndex.
        if (length <= 1)
        {
            slider.gameObject.SetActive(false);
		}
        else
        {
            slider.gameObject.SetActive(true);
            // Events are muted while the value is set in code, so Show itself never fires onChange
            // or ShowItems.
            onChangeEvent = false;
            CreateBGUISprites(cachedBGUISprites.Count, length);
            // The track spans first to last cell: 5 pages with cellWidth 40 gives 40 × 4 = 160.
            bgWidget.width = Mathf.RoundToInt(grid.cellWidth * (length - 1));
            bgWidget.autoResizeBoxCollider = false;
            bgWidget.gameObject.GetComponent<BoxCollider>().size = new Vector3(grid.cellWidth * length, grid.cellHeight * 2, 0);
            slider.foregroundWidget.width = bgWidget.width;
            grid.Reposition();
            slider.ForceUpdate();
            slider.numberOfSteps = length;
            // Maps the page into 0..1: page 2 of 5 gives 2/4 = 0.5.
            slider.value = (float)current / (length - 1);
            lastIndex = current;
            onChangeEvent = true;
		}
	}
	
	private void CreateBGUISprites(int start, int end)
	{
		for (int i = start; i < end; ++i)
		{
			UISprite _sprite = UnityEngine.Object.Instantiate(bgSprite);
			Transform _transform = _sprite.cachedTransform;
			_transform.parent = cachedUIGridTransform;
			_transform.localPosition = Vector3.zero;
			_sprite.name = string.Format("{0:D2}", i);
			_transform.localScale = Vector3.one;
			cachedBGUISprites.Add(i, _sprite);
		}
		
		// Cached sprites past the requested count are hidden rather than destroyed; showing 3
		// pages after 5 hides keys 3 and 4.
		for (int i = 0; i < start; ++i)
		{
			cachedBGUISprites[i].cachedGameObject.SetActive(i < end);
		}
	}

	void OnChange()
	{
		if (!onChangeEvent) { return; }
		if (index == lastIndex) { return; }
		lastIndex = index;
		onChange.Execute();
		if (ShowItems != null) { ShowItems(index); }
	}

	public int index
	{
		// Rounds to the nearest step: value 0.49 with 5 steps gives round(1.96) = 2.
		get { return Mathf.RoundToInt(slider.value * (slider.numberOfSteps - 1)); }
		set
		{
			// Setting index also runs onCenter.
			slider.value = (float)value / (slider.numberOfSteps - 1);
			onCenter.Execute();
		}
	}
}
