/*
 * Describes one lottery prize entry and turns a drawn number into an actual reward. LotteryInfo
 * holds the prize kind, quality, fragment flag, amount range and threshold; CheckOut compares the
 * drawn value with Rate and, on a hit, rolls an amount and applies it straight to player state
 * (cash, diamonds, power, item stock or gear ownership and fragments). It then returns a
 * RewardInfo that tells the display what was granted. A miss, or a gear prize with no candidate
 * model at any quality, returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lottery
{
    public class LotteryInfo
    {
        /// <summary>
        /// Fragments granted per whole item when a whole-item prize lands on gear the player
        /// already owns.
        /// </summary>
        const int RatioOfEntiretyToFragment = 5;

        public LotteryType type;
        public int quality;
        public bool fragment;
        public int min = 1, max = 1;
        public int rate;
        /// <summary>
        /// CheckOut tests the drawn value only against Rate; rate is copied by the copy constructor
        /// and printed next to Rate by ToString.
        /// </summary>
        public int Rate;

        public LotteryInfo() { }

        public LotteryInfo(LotteryInfo info)
        {
            type = info.type;
            quality = info.quality;
            fragment = info.fragment;
            min = info.min;
            max = info.max;
            rate = info.rate;
        }

        /// <summary>
        /// Coin, diamond and power map one to one, consumables are always Item, and gear depends on
        /// the fragment flag. Any other kind, such as Sweep or Ally2, falls to the default, which
        /// also uses the fragment flag.
        /// </summary>
        public RewardType Type
        {
            get
            {
                switch (type)
                {
                    case LotteryType.Coin: return RewardType.Coin;
                    case LotteryType.Diamond: return RewardType.Diamond;
                    case LotteryType.Power: return RewardType.Power;
                    case LotteryType.Ally:
                    case LotteryType.Armor:
                    case LotteryType.Weapon: return fragment ? RewardType.Fragment : RewardType.Item;
                    case LotteryType.Decelerate:
                    case LotteryType.RPG:
                    case LotteryType.Drone:
                    case LotteryType.Tracking:
                    case LotteryType.Health:
                        return RewardType.Item;
                    default: return fragment ? RewardType.Fragment : RewardType.Item;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("index: {0}, quality: {1}, fragment: {2}, min: {3}, max: {4}, rate: {5}|{6}", type, quality, fragment, min, max, rate, Rate);
        }

        /// <summary>
        /// A hit is any value up to and including Rate: with Rate 30, hit 30 grants a reward and
        /// hit 31 returns null.
        /// </summary>
        public RewardInfo CheckOut(int hit)
        {
            if (hit <= Rate)
            {
                DEBUG.LogWithTag("Lottery", string.Format("hit: {0} -> {1}", hit, ToString()));

                // The int overload of Unity's Random.Range excludes its upper bound, so max + 1
                // makes max reachable: min 1 and max 3 yields 1, 2 or 3.
                var amount = UnityEngine.Random.Range(min, max + 1);
                var reward = new RewardInfo { rewardType = Type, value = amount };
                switch (type)
                {
                    case LotteryType.Coin:
                        GameManager.PlusOrMinusPlayerCash(amount);
                        reward.sprite = "Coins";
                        break;
                    case LotteryType.Diamond:
                        GameManager.PlusOrMinusPlayerDiamond(amount);
                        reward.sprite = "Diamonds";
                        break;
                    case LotteryType.Power:
                        ActionManager.Instance.Add(amount);
                        reward.sprite = "Power";
                        break;
                    case LotteryType.Sweep:
                        GameManager.PlusOrMinusPlayerSwapcard(amount);
                        reward.sprite = "Sweep";
                        break;
                    case LotteryType.Decelerate:
                    case LotteryType.RPG:
                    case LotteryType.Drone:
                    case LotteryType.Tracking:
                    case LotteryType.Health:
                        // The item is looked up by the enum name, so these enum names must match
                        // item IDs in the database.
                        var item = ItemsDataBase.Instance.GetItem(type.ToString());
                        item.ItemsStock += amount;
                        reward.sprite = item.PName;
                        break;
                    case LotteryType.Weapon:
                    case LotteryType.Armor:
                    case LotteryType.Ally:
                        // Falls back to lower qualities when none exist at the requested one. For
                        // example, quality 3 queries 3, then 2, then 1, and stops when it drops to
                        // 0 without querying 0.
                        int quality = this.quality;
                        List<BaseItemModel> models;
                        while ((models = ItemsDataBase.Instance.GetAllItemsByTypeAndQuality(type, quality)).Count == 0)
                        {
                            if ((--quality) <= 0) break;
                        }
                        if (models.Count > 0)
                        {
                            var random = ContainersUtils.GetRandomItem<BaseItemModel>(models);
                            // Fragment prizes add the rolled amount directly, owned or not.
                            if (fragment)
                            {
                                random.CurrentFragments += amount;
                            }
                            else if (random.IsPurchased)
                            {
                                // Already owned: e.g. amount 2 gives 10 fragments, recorded in
                                // disintegrate for display.
                                reward.disintegrate = amount * RatioOfEntiretyToFragment;
                                random.CurrentFragments += reward.disintegrate;
                            }
                            else
                            {
                                // First ownership unlocks the model and counts once toward the
                                // matching main mission, whatever the rolled amount.
                                random.IsPurchased = true;
                                switch (type)
                                {
                                    case LotteryType.Weapon:
                                        MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Weapon, 1);
                                        break;
                                    case LotteryType.Armor:
                                        MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Equipment, 1);
                                        break;
                                    case LotteryType.Ally:
                                        MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Ally, 1);
                                        break;
                                }
                            }
                            reward.sprite = random.PName;
                            reward.model = random;
                        }
                        else
                        {
                            // No gear exists at this or any lower quality, so the caller gets the
                            // same null as for a miss even though Rate was hit.
                            return null;
                        }
                        // Whole-item gear draws are flagged special, including ones converted into
                        // fragments because the gear was already owned.
                        reward.special = !fragment;
                        break;
                    case LotteryType.Ally2:
                        {
                            // Ally2 always grants this one ally and ignores the rolled amount. It
                            // marks the ally purchased and counts toward the Ally mission on every
                            // hit.
                            var ally = ItemsDataBase.Instance.GetAllyByID("Ally_02");
                            ally.IsPurchased = true;
                            reward.sprite = ally.PName;
                            reward.model = ally;
                            reward.special = !fragment;

                            MissionController.Instance.Collect(MissionController.MissionGroup.Main, MissionController.MissionName.Ally, 1);
                        }
                        break;
                }
                return reward;
            }
            return null;
        }
    }

    /// <summary>
    /// Display data for one granted reward: sprite is a name, value the rolled amount, and
    /// disintegrate the fragments from converting an owned item. model is set only for gear and
    /// Ally2 prizes.
    /// </summary>
    public class RewardInfo
    {
        public RewardType rewardType;
        public string sprite;
        public int value;
        public int disintegrate;
        public bool special;
        public BaseItemModel model;
    }
}
