using System;
using System.Collections.Generic;
using UnityEngine;

namespace belranex.UI
{
    public enum UIPopupResult
    {
        OK,
        Cancel,
        Done
    }

    /// <summary>
    /// The modal dialogs of the "Popup" scene. Popups stack: the newest one shows until the player
    /// presses one of its buttons, whose result goes to the popup's callback.
    /// </summary>
    public class UIPopup : MonoBehaviour
    {
        /// <summary>The customized popups, each with its own layout.</summary>
        public enum Type
        {
            Undefined,
            EquipNow,
            NotEnoughPower,
            SpecialSale,
            SalePackage,
            SaleItems,
            FreeReward
        }

        public GameObject Dialog;
        public UILabel TitleLabel;
        public UILabel MessageLabel;
        public GameObject CancelButton;

        private class Entry
        {
            public bool Alert;
            public string Title;
            public string Message;
            public Action<UIPopupResult> Callback;
        }

        private static readonly List<Entry> _entries = new List<Entry>();
        private static UIPopup _instance;

        /// <summary>The message the player sees, localized; null when no popup is open.</summary>
        public static string CurrentMessage
        {
            get { return _entries.Count == 0 ? null : Localization.Get(_entries[_entries.Count - 1].Message); }
        }

        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Refresh();
        }

        /// <summary>An information box with an OK button.</summary>
        public static void ShowMessage(string message, Action<UIPopupResult> callback = null, string title = null)
        {
            Show(false, message, callback, title);
        }

        /// <summary>A question with OK and Cancel.</summary>
        public static void ShowAlert(string message, Action<UIPopupResult> callback = null, string title = null)
        {
            Show(true, message, callback, title);
        }

        /// <summary>Closes every popup without calling back.</summary>
        public static void KillAll()
        {
            _entries.Clear();
            Refresh();
        }

        public void OnOKClick()
        {
            Close(UIPopupResult.OK);
        }

        public void OnCancelClick()
        {
            Close(UIPopupResult.Cancel);
        }

        private static void Show(bool alert, string message, Action<UIPopupResult> callback, string title)
        {
            _entries.Add(new Entry { Alert = alert, Message = message, Callback = callback, Title = title });
            Refresh();
        }

        private static void Close(UIPopupResult result)
        {
            if (_entries.Count == 0) return;
            var entry = _entries[_entries.Count - 1];
            _entries.RemoveAt(_entries.Count - 1);
            Refresh();
            if (entry.Callback != null) entry.Callback(result);
        }

        private static void Refresh()
        {
            if (_instance == null) return;
            var entry = _entries.Count == 0 ? null : _entries[_entries.Count - 1];
            _instance.Dialog.SetActive(entry != null);
            if (entry == null) return;
            _instance.MessageLabel.text = Localization.Get(entry.Message);
            _instance.TitleLabel.text = entry.Title == null ? string.Empty : Localization.Get(entry.Title);
            _instance.CancelButton.SetActive(entry.Alert);
        }
    }
}
