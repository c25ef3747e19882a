using UnityEngine;

namespace belranex.UI
{
    /// <summary>
    /// The treasure box a rewarded video pays with, in the "Popup" scene: it shows closed, and
    /// opening it pays the cash and diamonds it holds.
    /// </summary>
    public class UITreasureBox : MonoBehaviour
    {
        public GameObject Box;
        public int Cash;
        public int Diamonds;

        static UITreasureBox _instance;

        void Awake()
        {
            _instance = this;
            Box.SetActive(false);
        }

        public static void Show(TreasureBoxType type)
        {
            if (_instance == null) return;
            _instance.Box.SetActive(true);
        }

        public void OnOpenClick()
        {
            Box.SetActive(false);
            GameManager.PlusOrMinusPlayerCash(Cash);
            GameManager.PlusOrMinusPlayerDiamond(Diamonds);
            UIPopup.ShowReward(UIPopup.Type.FreeReward, string.Empty, Cash, Diamonds);
        }
    }
}
