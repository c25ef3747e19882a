using UnityEngine;

namespace belranex.UI
{
    /// <summary>
    /// The notice that drops in at the top of the screen for a while, in the "Popup" scene.
    /// </summary>
    public class UIDropDown : MonoBehaviour
    {
        public GameObject Notice;
        public UILabel MessageLabel;
        public float ShowTime = 2f;

        static UIDropDown _instance;

        void Awake()
        {
            _instance = this;
            Notice.SetActive(false);
        }

        /// <summary>Shows the text, already localized, in place of any notice showing.</summary>
        public static void Show(string message)
        {
            if (_instance == null) return;
            _instance.MessageLabel.text = message;
            _instance.Notice.SetActive(true);
            _instance.CancelInvoke("Hide");
            _instance.Invoke("Hide", _instance.ShowTime);
        }

        public static void ShowGetNewWeapon(GunModel gun)
        {
            Show(Localization.Format("msg-GetNewWeapon", gun.LocalizedName));
        }

        public static void ShowGetNewArmor(ArmorModel armor)
        {
            Show(Localization.Format("msg-GetNewArmor", armor.LocalizedName));
        }

        public static void ShowGetNewAlly(AllyModel ally)
        {
            Show(Localization.Format("msg-GetNewAlly", ally.LocalizedName));
        }

        void Hide()
        {
            Notice.SetActive(false);
        }
    }
}
