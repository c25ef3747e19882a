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
    /// presses one of its buttons, whose result goes to the popup's callback. The scene also holds
    /// the sale pack popup and the activity indicator.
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
        public UIGiftbag Giftbag;
        public GameObject ActivityIndicator;
        public UILabel ActivityLabel;

        private class Entry
        {
            public bool Alert;
            public Type Type;
            public string Title;
            public string Message;
            public Action<UIPopupResult> Callback;
        }

        private static readonly List<Entry> _entries = new List<Entry>();
        private static string _activityMessage;
        private static bool _activity;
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

        /// <summary>
        /// A popup with its own layout: OK and Cancel, and Done where the layout has a third choice.
        /// </summary>
        public static void ShowCustomized(Type type, string message, Action<UIPopupResult> callback)
        {
            _entries.Add(new Entry { Alert = true, Type = type, Message = message, Callback = callback });
            Refresh();
        }

        /// <summary>
        /// Tells what the player received: the message, then the coins and diamonds.
        /// </summary>
        public static void ShowReward(Type type, string message, int coins, int diamonds, int points = 0)
        {
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(message)) lines.Add(Localization.Get(message));
            if (coins > 0) lines.Add(Localization.Format("lb-coins", coins));
            if (diamonds > 0) lines.Add(Localization.Format("lb-diamonds", diamonds));
            _entries.Add(new Entry { Type = type, Message = string.Join("\n", lines.ToArray()) });
            Refresh();
        }

        /// <summary>True from ShowGiftBag until the sale pack popup closes.</summary>
        public static bool IsGiftbagShowing { get; private set; }

        /// <summary>Opens the sale pack popup; without an index it offers the pack GameManager holds.</summary>
        public static void ShowGiftBag(int? idx = null)
        {
            if (_instance == null || _instance.Giftbag == null) return;
            IsGiftbagShowing = true;
            _instance.Giftbag.ShowGifbag(idx);
        }

        public static void closeGiftbag()
        {
            IsGiftbagShowing = false;
        }

        /// <summary>Shows the spinner, with a message when one is given, until StopActivityIndicator.</summary>
        public static void StartActivityIndicator(string message = null)
        {
            _activity = true;
            _activityMessage = message;
            Refresh();
        }

        public static void StopActivityIndicator()
        {
            _activity = false;
            _activityMessage = null;
            Refresh();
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

        public void OnDoneClick()
        {
            Close(UIPopupResult.Done);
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
            _instance.ActivityIndicator.SetActive(_activity);
            _instance.ActivityLabel.text = _activityMessage == null ? string.Empty : Localization.Get(_activityMessage);
            var entry = _entries.Count == 0 ? null : _entries[_entries.Count - 1];
            _instance.Dialog.SetActive(entry != null);
            if (entry == null) return;
            _instance.MessageLabel.text = Localization.Get(entry.Message);
            _instance.TitleLabel.text = entry.Title == null ? string.Empty : Localization.Get(entry.Title);
            _instance.CancelButton.SetActive(entry.Alert);
        }
    }
}
