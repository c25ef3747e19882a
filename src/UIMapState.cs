/*
 * Singleton info panel for map selection. Selected looks the chosen map up in the chapter
 * database, stores it as GameManager.CurrentPlayingGameMap and starts a coroutine that next frame
 * swaps the recommended-gun preview model and fills the reward, mission and gun labels. Helpers
 * compute the next playable level of a chapter and the branch used by level 6. The preview model
 * is stored on GlobalSettingManager rather than on this component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMapState : MonoBehaviour
{
    public UILabel 
        lbReward, 
        lbMission1, 
        lbMission2, 
        lbRecommendGun;

    public GameObject goModel;
    public GameObject btnGoOn = null;
    /// <summary>
    /// Reads and writes GlobalSettingManager, so a model created by one refresh is destroyed by the
    /// next, whichever instance runs it.
    /// </summary>
    private GameObject RecommendGunModel
    {
        get
        {
            return GlobalSettingManager.Instance.UIModel_RecommendGun;
        }
        set
        {
            GlobalSettingManager.Instance.UIModel_RecommendGun = value;
        }
    }

    public static UIMapState Instance
    {
        get;
        private set;
    }
    #region MonoBehaviour
    void Awake()
    {
        // Only the first instance registers; later ones remove just this component and keep their
        // GameObject. After the registered one is destroyed, Unity's null check makes !Instance
        // true, so a new one can register.
        if (!Instance)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }
    }
    #endregion

    public static int UIModelLayer { get { return LayerMask.NameToLayer("UIModel"); } }
    public void Selected(int mode, int chapter, int level, int branch, bool unlock)
    {
        // Single throws unless exactly one chapter key matches the chapter number and exactly one
        // map matches level and branch.
        var dataBase = mode == FSM_Enum.GameMode.Infinity ? GameMapDataBase.Instance.infinityChapterMaps : GameMapDataBase.Instance.chapterMaps;
        GameManager.CurrentPlayingGameMap =
            dataBase.Single(kvp => kvp.Key.ToChapterValue() == chapter).Value.Single(
                gameMapModel => gameMapModel.UnLockIndex == level && gameMapModel.Branch == branch);
        StartCoroutine(refresh(unlock));
    }
    IEnumerator refresh(bool unlock)
    {
        // Waits one frame before touching the UI.
        yield return 0;        
        btnGoOn._TweenAlpha(unlock, 0.25f);
        // The previous preview is destroyed immediately, before the new one is created and
        // assigned.
        DestroyImmediate(RecommendGunModel);
        var recommnedGun = ItemsDataBase.Instance.GetGunByPName(GameManager.CurrentPlayingGameMap.RecommendGunPName);
        var model = Resources.Load<GameObject>(recommnedGun.Setting.PrefabPath);
        // A missing prefab leaves RecommendGunModel null and skips placement; the labels are still
        // filled.
        RecommendGunModel = !model ? null : GameObjectUtils.Instantiate(model);
        if (RecommendGunModel)
        {
            var tf = RecommendGunModel.transform;
            tf.SetParent(goModel.transform);
            tf.localScale = Vector3.one * recommnedGun.Scale;
            tf.localPosition = Vector3.zero;
            // The prefab must have at least one child; it is centred and turned -90° about Y,
            // since Vector3.down * 90 is (0, -90, 0).
            var child = tf.GetChild(0);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.Euler(Vector3.down * 90f); 
            RecommendGunModel.Set(UIModelLayer, true);
        }
        
        lbReward.text = GameManager.CurrentPlayingGameMap.Reward.ToString("N0");
        lbMission1.text = GameManager.CurrentPlayingGameMap.LocalizedMission1Description;
        lbMission2.text = GameManager.CurrentPlayingGameMap.LocalizedMission2Description;

        lbRecommendGun.text = recommnedGun.LocalizedName;
    }
    
    public int UnlockLevelOfChapter(int chapter)
    {
        int max = 0;
        // E.g. maps with UnLockIndex up to 6 and CurrentUnlockIndex 3 give 4; at 6 or above the
        // result stays 6. An empty map list gives max 0.
        GameMapDataBase.Instance.chapterMaps[chapter.ToChapterString()].ForEach(map => { if (max < map.UnLockIndex) { max = map.UnLockIndex; } });
        int unlocked = GameManager.ChapterUnlockIndex[chapter.ToChapterString()].CurrentUnlockIndex;
        return unlocked < max ? unlocked + 1 : max;
    }

    public int BranchOfUnlockLevel(int chapter, int level)
    {
		// Only level 6 has a branch lookup; other levels, and any failure (missing chapter, or not
		// exactly one level-6 map), return 0, logging the exception message on failure.
		if(level == 6)
		{
			try
			{
                return GameMapDataBase.Instance.chapterMaps[chapter.ToChapterString()].Single((map) => map.UnLockIndex == level).Branch;
            }
            catch (System.Exception exception)
            {
                DEBUG.LogError(exception.Message);
            }
		}

        return 0;
    }
}
