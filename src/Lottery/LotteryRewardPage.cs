using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Lottery
{
    /// <summary>
    /// What a draw won: it rolls the draw's table and shows each reward on a tile, one after
    /// another. The tables (Silver, Gold, and Guide for a gold draw during the tutorial) are read
    /// from Resources/Settings/LotterySettings.json; an entry's chance is its rate over the table's
    /// total.
    /// </summary>
    public class LotteryRewardPage : BaseViewPage
    {
        /// <summary>Seconds between one tile's appearance and the next.</summary>
        const float ShowInterval = 0.2f;

        /// <summary>Ten tiles, one a draw.</summary>
        public LotteryRewardItem[] Items;

        Dictionary<string, List<LotteryInfo>> _tables;

        public void Initialize()
        {
            if (_tables == null)
            {
                JsonMapper.RegisterImporter<string, LotteryType>(value => (LotteryType)Enum.Parse(typeof(LotteryType), value));
                _tables = JsonMapper.ToObject<Dictionary<string, List<LotteryInfo>>>(Resources.Load<TextAsset>("Settings/LotterySettings").text);
                // Rate is the running total: a roll hits the first entry whose Rate reaches it.
                foreach (var table in _tables.Values)
                {
                    int total = 0;
                    table.ForEach(info => info.Rate = total += info.rate);
                }
            }
            foreach (var item in Items)
            {
                item.Initialize();
                item.gameObject.SetActive(false);
            }
        }

        public void Open(LotteryViewPage.Type type, bool multiple)
        {
            UIManager.Instance.OpenPopPage(this);
            var table = _tables[type == LotteryViewPage.Type.Gold && GameManager.IsGuiding ? "Guide" : type.ToString()];
            int count = multiple ? 10 : 1;
            for (int i = 0; i < Items.Length; i++)
            {
                Items[i].Initialize();
                Items[i].gameObject.SetActive(i < count);
                if (i < count)
                {
                    Items[i].SetValue(Roll(table));
                    Items[i].Show(ShowInterval * (i + 1));
                }
            }
        }

        /// <summary>
        /// An entry that has nothing to give (no item of its quality) passes the roll to the next.
        /// </summary>
        static RewardInfo Roll(List<LotteryInfo> table)
        {
            int hit = UnityEngine.Random.Range(1, table[table.Count - 1].Rate + 1);
            return table.Select(info => info.CheckOut(hit)).First(reward => reward != null);
        }

        public void Close()
        {
            UIManager.Instance.ClosePopPage(this);
        }
    }
}
