/*
 * Holds the widgets of one purchase entry: sale badge, icon, description and price.
 */
using UnityEngine;

public class IapItemInfo : MonoBehaviour
{
    public GameObject saleObj;
    public UILabel sale;
    public UISprite itemSprite;
    public UILabel itemDesc;
    public UILabel itemPrice;
    
	public void onItemClick () {
	
	}
}
