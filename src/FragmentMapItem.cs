/*
 * Shows one level in the fragment view: background, optional icon, type-specific title and cover,
 * chapter-number index, name, stars and lock state. OnGoClick records the chosen level and mode in
 * GameManager and stores a scene name in GlobalSettingManager. It then closes the fragment popup
 * and moves from the warehouse page to the map page.
 */
using UnityEngine;
using GameDataEditor;

public class FragmentMapItem : MonoBehaviour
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

    public GDEMapLevelData Model;
    public UIButton goButton;

    public void SetValue(GDEMapLevelData model){
        Model = model;
        BG.spriteName = model.Background;
        if(string.IsNullOrEmpty(model.Icon)){
            Icon.gameObject.SetActive(false);
        }
        else {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = model.Icon;
            Icon.MakePixelPerfect();
        }
        // Type 2 is handled as the dungeon type here and in OnGoClick. A type that matches none of
        // the three shows no title.
        TitleNormal.SetActive(model.Type == GDEMapLevelData.TYPE_NORMAL);
        TitleSpecial.SetActive(model.Type == GDEMapLevelData.TYPE_ELITE);
        TitleDungeon.SetActive(model.Type == 2);
        
        CoverSpecial.SetActive(model.Type == GDEMapLevelData.TYPE_ELITE);
        CoverDungeon.SetActive(model.Type == 2);

        LevelIndex.text = model.Chapter +"-"+ model.Number;
        if(model.Type == 2)
        {
            LevelName.text = Localization.Get(model.MapName()) + "(" + Localization.Get("lb-DungeonMode") + ")";
        }
        else
        {
            LevelName.text = Localization.Get(model.MapName());
        }

        byte unlockLevel = GameManager.GetUnlockLevelOfChapter(model.Chapter);
        // Locked and the go button are exact opposites. A nonzero unlock level for the chapter
        // locks the item even when the model itself is unlocked.
        Locked.SetActive(model.Locked || unlockLevel > 0);
        goButton.gameObject.SetActive(!model.Locked && unlockLevel == 0);
        SetStars(model.Stars);

        
    }

    

    public void OnGoClick()
    {
        // The mode is set here so the loaded level runs as dungeon, elite or normal. The null check
        // covers only this branch; the lines below still need Model set.
        if (Model != null && Model.Type == 2)
        {
            GameManager.LevelMode = GameManager.GameMode.Dungeon;
        }
        else
        {
            GameManager.LevelMode = Model.Type == GDEMapLevelData.TYPE_ELITE ? GameManager.GameMode.Elite : GameManager.GameMode.Normal;
        }

        if (GlobalSettingManager.Instance != null)
        {
            // The scene name joins chapter, number and type with dots, so chapter 3, number 5,
            // type 1 gives "Level.3.5.1". This name and CurrentPlayingLevel are set only when the
            // settings manager exists.
            GlobalSettingManager.Instance.storeLoadSceneName = "Level." + Model.Chapter + "." + Model.Number + "." + Model.Type;
            GameManager.CurrentPlayingLevel = Model;
        }
        UIManager.Instance.ClosePopPage(FragmentViewPage.Instance);
        UIManager.Instance.TranslatePage(WarehouseViewPage.Instance, UIManager.Instance.MapViewPage);
    }

    private void SetStars(int stars) {
        // Each star gets the second sprite when stars exceed its position. With 2 stars, the first
        // two get the second sprite and the third gets the first.
        Star1.spriteName = stars <= 0 ? "huixingxing" : "xingxing";
        Star2.spriteName = stars <= 1 ? "huixingxing" : "xingxing";
        Star3.spriteName = stars <= 2 ? "huixingxing" : "xingxing";
    }
}
