using UnityEngine;

namespace belranex.UI
{
    /// <summary>
    /// The treasure box a rewarded video pays with, in the "Popup" scene.
    /// </summary>
    public class UITreasureBox : MonoBehaviour
    {
        public static void Show(TreasureBoxType type)
        {
            throw new System.NotImplementedException();
        }
    }
}
