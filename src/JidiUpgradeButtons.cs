/*
 * Shows exactly one of Buy, Own and Used for a Jidi map. Buy appears with the price when the map
 * is not purchased. Once purchased, Used appears when the map is enabled and Own when it is not.
 */
using UnityEngine;

public class JidiUpgradeButtons : MonoBehaviour
{
    public GameObject Buy;
    public GameObject Own;
    public GameObject Used;

    public UILabel PriceLabel;

    public void SetValue(JidiServerData currentJidiData,int price)
    {
        if (currentJidiData.model.purchased)
        {
            Buy.SetActive(false);
            if (currentJidiData.model.enabled)
            {
                Used.SetActive(true);
                Own.SetActive(false);
            }else
            {
                Own.SetActive(true);
                Used.SetActive(false);
            }
        }else
        {
            Buy.SetActive(true);
            Own.SetActive(false);
            Used.SetActive(false);
            // The price label is only written in the buy state; in the other states it keeps its
            // last text.
            PriceLabel.text = price.ToString();
        }
    }
}
