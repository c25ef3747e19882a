/*
 * Turns promotions into purchasable sales and pack contents, linking each one to an IAP SKU, a gun
 * part name and a popup type. GetSale caches the resolved SKU and gun part name in static state,
 * and GetInfo reads that cached SKU, so GetSale must run first; Clear resets both. Promotion and
 * IAPSKU values are converted by name through Enum.Parse, so the matching members must share
 * names.
 */
using System;

using belranex.UI;

public class SaleManager
{ //================================================================
    //================================================================
    #region types
    public class Sale
    {
        public IAPSKU SKU;
        public GunModel Gun;
        public UIPopup.Type PopupType;
    }
    public class SPInfo
    {
        public string Title;
        public int Discount;
        public string Gun;
        public int Diamond;
        public int Coin;
        public int Revive;
        public int Variable;
        public int Decelerate;
    }
    /// <summary>
    /// _MAX means no promotion: it is the default of tick and matches no case in GetSale, which
    /// then returns null.
    /// </summary>
    public enum Promotion
    {
        //===================================================
        // pack items
        //===================================================
        SalePack1,
        SalePack2,
        //===================================================
        // weapon discount
        //===================================================
        AdColony,
        GoldAK47,
        //===================================================
        SalePack3,
        SaleItems,
        GoldAWP,
        //===================================================
        _MAX
    }
	//================================================================
	//================================================================
	public static Promotion tick = Promotion._MAX;
    /// <summary>
    /// Holds the last SKU resolved by GetSale and is only replaced when GetSale returns a sale, so
    /// a failed lookup leaves the previous one in place.
    /// </summary>
    static IAPSKU SKU;

	//================================================================
	// reserved for gun item
	// when open sale popup
	//================================================================  
    public static string GunPName { get; private set; }

    /// <summary>
    /// Throws ArgumentException when the SKU's name has no Promotion member, for example
    /// IAPSKU.Undefined.
    /// </summary>
    public static string GetPName(IAPSKU SKU)
    {
        return GetPName((Promotion)Enum.Parse(typeof(Promotion), SKU.ToString()));
    }
    /// <summary>
    /// Returns an empty string for AdColony, SaleItems and _MAX, which have no case here.
    /// </summary>
    public static string GetPName(Promotion key)
    {
        string PName = String.Empty;

        switch (key)
        {
            case Promotion.GoldAK47: PName = "Weapon.Firearm.01"; break;
            case Promotion.GoldAWP: PName = "Weapon.Firearm.02"; break;
            //=======================================
            case Promotion.SalePack1: PName = "zhuqiang04"; break;
            case Promotion.SalePack2: PName = "zhuqiang06"; break;
            case Promotion.SalePack3: PName = "zhuqiang13"; break;
        }
        return PName;
    }
    public static void Clear()
    {
        GunPName = string.Empty;
        SKU = IAPSKU.Undefined;
    }

    public static Sale GetCurrentSale()
    {
        return GetSale(tick);
    }
    public static Sale GetSale(Promotion promotion)
    {
        Sale res = null;
        UIPopup.Type PopupType = UIPopup.Type.Undefined;
        GunModel Gun;
        //==========================================================
        switch (promotion)
        {
            case Promotion.GoldAK47:
            case Promotion.GoldAWP:
                PopupType = UIPopup.Type.SpecialSale;
                break;
            case Promotion.SalePack1:
            case Promotion.SalePack2:
            case Promotion.SalePack3:
                PopupType = UIPopup.Type.SalePackage;
                break;
        }
        // Gun promotions yield a sale only when the part name resolves to a gun that is not yet
        // purchased; AdColony falls through both switches and gives null. Example:
        // GetSale(GoldAK47) after that gun is bought returns null and keeps the cached SKU.
        switch (promotion)
        {
            case Promotion.SalePack1:
            case Promotion.SalePack2:
            case Promotion.GoldAK47:
            case Promotion.SalePack3:
            case Promotion.GoldAWP:
                //----------------------------------------------
                Gun = ItemsDataBase.Instance.GetGunByPName(GetPName(promotion));
                if (Gun != null && !Gun.IsPurchased)
                {
                    res = new Sale()
                    {
                        SKU = (IAPSKU)Enum.Parse(typeof(IAPSKU), promotion.ToString()),
                        Gun = Gun,
                        PopupType = PopupType,
                    };
                }
                break;
            // SaleItems needs no gun, so it always yields a sale with a null Gun.
            case Promotion.SaleItems:
                //----------------------------------------------
                res = new Sale()
                {
                    SKU = IAPSKU.SaleItems,
                    PopupType = UIPopup.Type.SaleItems,
                };
                break;
        }
        // Cached for GetInfo and for GunPName, which the sale popup reads.
        if (res != null)
        {
            SKU = res.SKU;
            //-----------------------------------------
            GunPName = res.Gun == null ? string.Empty
                 : res.Gun.PName;
        }
        return res;
    }
    /// <summary>
    /// Builds a new SPInfo on each call from the cached SKU. GoldAK47, GoldAWP and a cleared SKU
    /// match no case, so they give a null Title with all counts zero. Example: after
    /// GetSale(SalePack2) it reports discount 2, 100 diamonds, 11000 coins and 5 each of Revive,
    /// Variable and Decelerate.
    /// </summary>
    public static SPInfo GetInfo()
    {
        var info = new SPInfo();
        switch (SKU)
        {
            case IAPSKU.SaleItems:
                info.Title = "title-SaleItems"; info.Discount = 2;
                info.Diamond = 100; info.Coin = 10000;
                info.Revive = 10; info.Variable = 10; info.Decelerate = 10;
                break;
            //=========================================================================
            case IAPSKU.SalePack1:
                info.Title = "title-SalePack1"; info.Discount = 3;
                info.Diamond = 10; info.Coin = 2000;
                info.Revive = 2; info.Variable = 2; info.Decelerate = 2;
                break;

            case IAPSKU.SalePack2:
                info.Title = "title-SalePack2"; info.Discount = 2;
                info.Diamond = 100; info.Coin = 11000;
                info.Revive = 5; info.Variable = 5; info.Decelerate = 5;
                break;

            case IAPSKU.SalePack3:
                info.Title = "title-SalePack3"; info.Discount = 1;
                info.Diamond = 800; info.Coin = 80000;
                info.Revive = 10; info.Variable = 10; info.Decelerate = 10;
                break;
        }
        return info;
    }
    //================================================================
    #endregion
    //================================================================
}
