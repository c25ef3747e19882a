using UnityEngine;
using System.Collections.Generic;

public class CompoController : MonoBehaviour
{
		public List<Transform> Transform;
		public CompoDetailInfo[] CompoDetail;
	
		protected int currentTabID;

		public CompoController()
		{
	
		}

		/// <summary>
		/// Shows only the child at the warehouse tab index and hides the rest; Transform must hold
		/// at least tab index + 1 entries or the lookup below throws.
		/// </summary>
		public virtual void SetCompo()
		{
				currentTabID = (int)WarehouseViewPage.Instance.Tab;

				for (int i = 0;i<Transform.Count; ++i) {
					if( i != currentTabID ){
							if(Transform[i]!=null)
							{
								Transform[i].gameObject.SetActive( false );
							}
					}
				}

				if(Transform[currentTabID]!=null)
				{
					Transform[currentTabID].gameObject.SetActive(true);
				}

				// Compos whose name starts with FirstCompo or SecondCompo hide themselves entirely
				// on the Item tab and reappear on any other tab.
				if (name.StartsWith ("FirstCompo") || name.StartsWith ("SecondCompo")) {
						if (currentTabID == (int)ItemTypes.Item) {
								gameObject.SetActive (false);
						} else {
								gameObject.SetActive (true);
						}
				}
		}
}
