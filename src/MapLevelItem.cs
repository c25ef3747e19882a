/*
 * Shows one level on the map with background, optional icon, type title and cover, index, name,
 * stars, lock state and selection mark. Clicks are reported to the map page, which can also center
 * the list on this item through the UICenterOn found in Awake. SetValue clears the selection mark,
 * so the selection has to be reapplied after refilling.
 */
using UnityEngine;
using GameDataEditor;

public class MapLevelItem : MonoBehaviour
{
    public UISprite BG;
    public UISprite Icon;
    public GameObject TitleNormal;
    public GameObject TitleSpecial;
    public GameObject TitleDungeon;
    public GameObject CoverSpecial;
    public GameObject CoverDungeon;
    public UILabel LevelIndex;
    public UILabel LevelName;
    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;
    public GameObject Locked;
    public GameObject Selected;
    public UILabel ChapterLocked;

    public GDEMapLevelData Model;
    public UICenterOn CenterOn {
        get; private set;
    }

    void Awake()
    {
        // CenterMapItem depends on this, so the item needs a UICenterOn component on the same
        // object.
        CenterOn = GetComponent<UICenterOn>();
    }

    public void SetValue(GDEMapLevelData model, int index)
    {
        Model = model;
        BG.spriteName = model.Background;
        if (string.IsNullOrEmpty(model.Icon))
        {
            Icon.gameObject.SetActive(false);
        }
        else
        {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = model.Icon;
            Icon.MakePixelPerfect();
        }
        TitleNormal.SetActive(model.Type == GDEMapLevelData.TYPE_NORMAL);
        TitleSpecial.SetActive(model.Type == GDEMapLevelData.TYPE_ELITE);
        // Type 2 takes the dungeon title and cover. Unlike the fragment list, the name gets no
        // dungeon suffix here.
        TitleDungeon.SetActive(model.Type == 2);

        CoverSpecial.SetActive(model.Type == GDEMapLevelData.TYPE_ELITE);
        CoverDungeon.SetActive(model.Type == 2);

        LevelIndex.text = model.Chapter + "-" + model.Number;
        LevelName.text = Localization.Get(model.MapName());

        SetSelected(false);
        SetStars(model.Stars);

        byte unlockLevel = GameManager.GetUnlockLevelOfChapter(model.Chapter);
        Locked.SetActive(model.Locked || unlockLevel > 0);

        // Only the first item of the list carries the chapter lock text. It is shown when the
        // chapter's unlock level is nonzero and is formatted with that level.
        if (index == 0)
        {
            ChapterLocked.gameObject.SetActive(unlockLevel > 0);
            ChapterLocked.text = Localization.Format("lb-UnlockLevelOfChapter", unlockLevel);
        }
        else
        {
            ChapterLocked.gameObject.SetActive(false);
        }
    }

    public void OnLevelClick()
    {
        UIManager.Instance.MapViewPage.OnMapLevelItemClick(this, false);
    }

    public void CenterMapItem()
    {
        CenterOn.Execute();
    }

    public void SetSelected(bool selected)
    {
        Selected.SetActive(selected);
    }

    private void SetStars(int stars)
    {
        Star1.spriteName = stars <= 0 ? "huixingxing" : "xingxing";
        Star2.spriteName = stars <= 1 ? "huixingxing" : "xingxing";
        Star3.spriteName = stars <= 2 ? "huixingxing" : "xingxing";
    }
}
