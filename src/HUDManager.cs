/*
 * Acts as a singleton front for HUD text: damage and combo numbers, highlight markers, dialog text
 * and enemy tags. The first instance to wake runs Init, which takes a text component from each
 * assigned prefab; any later instance destroys its own component. Each show method passes its call
 * to the matching component and does nothing if that component is missing.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour
{
	//Text Prefabs
	public Transform DamageTextPrefab;
	public Transform ComboTextPrefab;
	public Transform HighLightUIPrefab;
	public Transform DialogTextPrefab;
	public Transform TagTextPrefab;

	//Text Pool
	private HUDText damageHT;
	private HUDText comboHT;
	private HUDText highLightHT;
	private DialogText dialogHT;
	private TagText tagHT;

	protected static HUDManager m_Instance;
	public static HUDManager Instance
	{
		get{
			return m_Instance;
		}
	}

	protected void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
			Init();
		}
		else
		{
			Destroy (this);
		}
	}

	/// <summary>
	/// A prefab left unassigned, or one without the component, leaves its field null, so the
	/// methods that use it become no-ops.
	/// </summary>
	protected virtual void Init()
	{
		if(DamageTextPrefab != null)
		{
			damageHT = DamageTextPrefab.GetComponent<HUDText>();
		}
		
		if(ComboTextPrefab != null)
		{
			comboHT = ComboTextPrefab.GetComponent<HUDText>();
		}
		
		if(HighLightUIPrefab != null)
		{
			highLightHT = HighLightUIPrefab.GetComponent<HUDText>();
		}

		if(DialogTextPrefab != null)
		{
			dialogHT = DialogTextPrefab.GetComponent<DialogText>();
		}

		if(TagTextPrefab != null)
		{
			tagHT = TagTextPrefab.GetComponent<TagText>();
		}
	}

	protected void Start()
	{
	}

	// Message Functions
	public void ShowDamageMessage(string text, Transform trans, Color color, int size, bool isCombo=false)
	{
		// Combo numbers go through the combo component as floating sprite text, and plain damage
		// goes through the damage component as floating text.
		if(isCombo)
		{
			if(comboHT != null)
			{
				comboHT.NewText (text, trans, color, size, HUDText.TextType.FloatingSpriteText);
			}
		}
		else
		{
			if(damageHT != null)
			{
				damageHT.NewText (text, trans, color, size, HUDText.TextType.FloatingText);
			}
		}
	}
	
	public void SetHighLightUI(Transform trans, bool showOrHide)
	{
		if(highLightHT != null)
		{
			if(showOrHide)
			{
				// Showing draws an empty red static marker at size 10 on the transform, and hiding
				// looks the marker up by that same transform.
				highLightHT.NewText (string.Empty, trans, Color.red, 10, HUDText.TextType.StaticText);
			}
			else
			{
				highLightHT.HideText(trans);
			}
		}
	}

	public void ShowDialog(string text, Transform trans, Color color, int size, bool isCombo=false)
	{
		if(dialogHT != null)
		{
			dialogHT.NewText (text, trans, color, size, DialogText.TextType.StaticText);
		}
	}

	/// <summary>
	/// Returns the id from the tag component, or -1 when there is none. hideEnemyTag takes that id
	/// back to remove the tag.
	/// </summary>
	public int ShowEnemyTag(string nameText, string levelText, Transform trans, Color nameColor, Color levelColor, int size, bool isCombo=false)
	{
		if(tagHT != null)
		{
			return tagHT.NewText (nameText, levelText, trans, nameColor, levelColor, size, TagText.TextType.StaticText);
		}
		return -1;
	}

	public void hideEnemyTag(int id)
	{
		if(tagHT != null)
		{
			tagHT.HideText(id);
		}
	}


}
