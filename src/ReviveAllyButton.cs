/*
 * Keeps one instance that shows and hides a list of canvas groups by index.
 */
using UnityEngine;

public class ReviveAllyButton : MonoBehaviour
{
	protected static ReviveAllyButton m_Instance;
    public CanvasGroup[] canvasList;
	
	public static ReviveAllyButton Instance
	{
		get
		{
			return m_Instance;
		}
	}
	
	void Awake()
	{
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

        if (canvasList != null)
        {
            for (int i = 0; i < canvasList.Length;i++ )
            {
                canvasList[i].alpha = 0;
                canvasList[i].blocksRaycasts = false;
            }
        }
	}

    public void setAlpha(int index,bool alpha)
    {
        // Indexes past the end are ignored; true makes the group opaque and clickable, and false
        // hides it and lets clicks through.
        if (canvasList != null && canvasList.Length > index)
        {
            canvasList[index].alpha = (alpha ? 1 : 0);
			canvasList[index].blocksRaycasts = alpha;
        }
    }
}
