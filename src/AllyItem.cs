/*
 * Builds the team panel: player level and name, a 3D model of the equipped armor and up to two
 * equipped allies, each rendered into its own target transform. SetValue rebuilds everything from
 * ItemsDataBase on every call, clearing the targets first, and then SetPlayer and SetAlly
 * instantiate the prefabs. The sortIndex of each slotted ally is kept so the left and right click
 * handlers can open that ally on the prepare page.
 */
using UnityEngine;

public class AllyItem : MonoBehaviour
{
    public UILabel PlayerLevel;
    public UILabel PlayerName;
    public Transform Target0;
    public Transform Target1;
    public Transform Target2;
    public GameObject Ally1;
    public GameObject Ally2;
    public AllyInfoItem AllyInfoItem1;
    public AllyInfoItem AllyInfoItem2;

    private int Ally1Index = -1;
    private int Ally2Index = -1;

    public void SetValue() {
        PlayerLevel.text = "Lv." + GameManager.PlayerLevel.ToString();
        PlayerName.text = GameManager.PlayerName;
        bool hasAlly_1 = false;
        bool hasAlly_2 = false;
        // Reset so that a slot emptied since the last call sends -1 on click.
        Ally1Index = -1;
        Ally2Index = -1;

        // DestroyImmediate removes the previous models at once, before the new clones are parented
        // to the same targets.
        foreach (Transform child in Target0)
        {
            DestroyImmediate(child.gameObject);
        }

        foreach (Transform child in Target1)
        {
            DestroyImmediate(child.gameObject);
        }

        foreach (Transform child in Target2)
        {
            DestroyImmediate(child.gameObject);
        }
        ArmorModel armor = ItemsDataBase.Instance.GetEquipedArmor();
        if(armor != null) {
            SetPlayer(armor.ID, Target0);
        }

		AllyModel[] allyModels = ItemsDataBase.Instance.GetEquipedAllies();
		for(int i=0;i<allyModels.Length;i++){
			if(allyModels[i] != null) {
				// IdxEquiped picks the slot: 1 fills the left target and info item, and 2 fills
				// the right. Allies with any other value are skipped. DPS is shown with N0
				// grouping, so 12345.6 becomes 12,346 in an English culture.
				if(allyModels[i].IdxEquiped == 1) {
                    hasAlly_1 = true;
                    Ally1Index = allyModels[i].sortIndex;
					SetAlly(i+1,  allyModels[i], Target1);
                    AllyInfoItem1.SetValue(allyModels[i].Description, allyModels[i].LocalizedName, allyModels[i].CurrentParam(AllyModel.Attributes.DPS).ToString("N0"), allyModels[i].PName, Ally1Index);
				}
				else if(allyModels[i].IdxEquiped == 2) {
                    hasAlly_2 = true;
                    Ally2Index = allyModels[i].sortIndex;
					SetAlly(i+1, allyModels[i], Target2);
                    AllyInfoItem2.SetValue(allyModels[i].Description, allyModels[i].LocalizedName, allyModels[i].CurrentParam(AllyModel.Attributes.DPS).ToString("N0"), allyModels[i].PName, Ally2Index);
				}
			}
		}
        // A slot's placeholder shows only when no ally filled the slot, and its info item only
        // when one did.
        Ally1.SetActive(!hasAlly_1);
        Ally2.SetActive(!hasAlly_2);
        AllyInfoItem1.gameObject.SetActive(hasAlly_1);
        AllyInfoItem2.gameObject.SetActive(hasAlly_2);
    }


	void SetPlayer(string armorId, Transform target) {
        ArmorSetting data = ItemsDataBase.Instance.GetArmorData(armorId) as ArmorSetting;
        GameObject prefab = Resources.Load<GameObject>(data.PrefabPath);
        // The asset is deactivated so the clone is created inactive and becomes active only after
        // it is parented, placed and scaled. The asset is set active again at the end.
        prefab.SetActive(false);

        Transform clone = prefab ? GameObjectUtils.Instantiate(prefab) .transform : null;
        if (clone) {
            clone.SetParent(target);
            clone.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            clone.localScale = new Vector3(40F, 40F, 40F);
            clone.localPosition = new Vector3(0f, 0f, 0f);
            clone.gameObject.SetActive(true);

            Layer.Set(clone.gameObject, UIMapState.UIModelLayer, true);
        }
        prefab.SetActive(true);
	}
	
	void SetAlly(int allyIndex, AllyModel ally, Transform target) {
        AISetting data = ItemsDataBase.Instance.GetAIData(ally.ID) as AllySetting;
        // Ally models use the prefab path with a "_UI" suffix. The clone receives the AllyModel
        // through its AgentAlly component after it is activated.
        GameObject prefab = Resources.Load<GameObject>(data.PrefabPath+"_UI");
        prefab.SetActive(false);

        Transform clone = prefab ? GameObjectUtils.Instantiate(prefab).transform : null;
        if (clone) {
            clone.SetParent(target);
            clone.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            clone.localScale = new Vector3(40F, 40F, 40F);
            clone.localPosition = new Vector3(0f, 0f, 0f);
            clone.gameObject.SetActive(true);
            clone.GetComponent<AgentAlly>().AllyComponent.AllyModel = ally;
            Layer.Set(clone.gameObject, UIMapState.UIModelLayer, true);
        }
        prefab.SetActive(true);
	}

    public void OnLeftItemClick()
    {
        UIManager.Instance.PrepareViewPage.OnWeaponClick(ItemTypes.Ally, Ally1Index);
    }

    public void OnRightItemClick()
    {
        UIManager.Instance.PrepareViewPage.OnWeaponClick(ItemTypes.Ally, Ally2Index);
    }
}
