/*
 * Fills a redeem-shop row with item name, sprite and price, colouring the price by whether it is
 * within PVPRedeemPopPage.PVP_COIN.
 */
using UnityEngine;

public class RedeemRowController : MonoBehaviour{


	public UILabel Name;
	public UISprite Sprite;
	public UILabel Price;

	private float coefficient = 1.0f / 255;

	public void SetRowValue(PVPRedeemItem item)
	{
		Name.text = item.ItemName;
		Sprite.spriteName = item.SpriteName;
		Price.text = item.Price.ToString("N0");
		Price.applyGradient = true;
		// A price equal to or below PVP_COIN gets a white-to-yellow gradient, the yellow being
		// (255, 211, 36)/255; otherwise both ends are red, giving a solid red label.
		Price.gradientTop = item.Price <=  PVPRedeemPopPage.PVP_COIN ? Color.white : Color.red;
		Price.gradientBottom = item.Price <=  PVPRedeemPopPage.PVP_COIN ? new Color(1.0f, 211.0f * coefficient, 36.0f * coefficient) : Color.red;
	}

	public void OnClick()
	{
		DEBUG.LogError ("Purchase Item");
	}
}
