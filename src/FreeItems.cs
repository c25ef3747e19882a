/*
 * At Awake, clones a hidden template FreeItem once per entry in FreeTypes. Each clone is parented
 * beside the template with a reset transform, named after its type and appended to freeItems.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeItems : MonoBehaviour
{
	public FreeItem freeItemTemplate;
	public List<FreeItem> freeItems;
	
	private FreeItemType[] FreeTypes = new FreeItemType[]{
		FreeItemType.Batch,
		FreeItemType.Tapjoy,
		FreeItemType.Video
};
	
	void Awake ()
	{
		InitFreeItems();
	}
	
	public void InitFreeItems()
	{
			if (freeItemTemplate) {
				// Clones copy this inactive state, which is why each one is activated explicitly
				// after setup.
				freeItemTemplate.gameObject.SetActive(false);
				if (freeItemTemplate.GetComponent<FreeItem>()) {
					foreach (FreeItemType freeType in FreeTypes) {
						GameObject go = (GameObject)GameObject.Instantiate(freeItemTemplate.gameObject);
						go.transform.parent = freeItemTemplate.transform.parent;
						go.transform.localRotation = Quaternion.identity;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
						go.name = freeType.ToString();
						go.SetActive(true);
						FreeItem freeItem = go.GetComponent<FreeItem>();
						freeItem.SetValue(freeType);
						freeItems.Add(freeItem);
					}
				}
			}
	}
}
