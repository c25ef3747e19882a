/*
 * Runs the silver (cash) and gold (diamond) lottery page. Each kind has a Record that keeps its
 * free-draw count and last free-draw time in xDataPrefs rather than in fields, so every Record of
 * the same kind sees the same values. IsFree decides whether a free draw is available and writes
 * the countdown or remaining text. AddTick spends a free draw, and Buy charges through GameManager
 * before opening the reward page. The page refreshes its labels and red dots every 30 frames and
 * on pause and resume.
 */
using System;
using UnityEngine;

namespace Lottery
{
    public class LotteryViewPage : BasePrimaryViewPage
    {
        const int PriceOneSilver = 2000;
        const int PriceOneGold = 100;
        /// <summary>
        /// The ten-draw price is nine single prices: 2000 × 9 = 18000 cash for silver and 100 × 9 =
        /// 900 diamonds for gold.
        /// </summary>
        const int DiscountTen = 9;
        const string Index = "Lottery";
        /// <summary>
        /// Silver allows up to three free draws per day, each at least 20 minutes after the
        /// previous one.
        /// </summary>
        const int OneSilverFreeMax = 3;
        const int OneSilverFreeInterval = 20;

        public enum Type
        {
            Silver,
            Gold,
        }

        public UILabel lbOneSilver;
        public UILabel lbTenSilver;
        public UILabel lbOneGold;
        public UILabel lbTenGold;
        public UILabel lbDiscountTenSilver;
        public UILabel lbDiscountTenGold;
        public UILabel lbSilver;
        public UILabel lbGold;
        public Transform anchorSilver;
        public Transform anchorGold;
        public GameObject SilverButtonReddot;
        public GameObject GoldButtonReddot;

        public ParticleSystem goldBg;
        public ParticleSystem sliverBg;

        /// <summary>
        /// Created in Start, so no button handler or Refresh may run before Start.
        /// </summary>
        Record silver;
        Record gold;

        /// <summary>
        /// Free-draw bookkeeping for one lottery kind, stored under the "Lottery" index with keys
        /// such as "Silver_Tick" and "Silver_Time".
        /// </summary>
        public class Record
        {
            Type type;

            public int Tick
            {
                get
                {
                    return xDataPrefs.Get<int>(Index, type + "_Tick");
                }
                private set
                {
                    xDataPrefs.Set(Index, type + "_Tick", value);
                }
            }

            public DateTime Time
            {
                get
                {
                    return xDataPrefs.Get<DateTime>(Index, type + "_Time");
                }
                private set
                {
                    xDataPrefs.Set(Index, type + "_Time", value);
                }
            }

            public Record(Type type)
            {
                this.type = type;

                renew();
            }

            /// <summary>
            /// Resets the free-draw count once network time says a new day has begun since the last
            /// free draw. The reset is the Tick = 0 assignment inside the log arguments, so
            /// removing the log line would remove the reset. Time is left unchanged.
            /// </summary>
            void renew()
            {
                if (Tick > 0 && NetworkTime.UtcNow.HasValue)
                {
                    if (NetworkTime.IsNewDay(Time))
                    {
                        DEBUG.LogWithTag(Index, string.Format("A new day. [{0}][{1}][{2:yyyy/MM/dd HH:mm:ss}].", type, Tick = 0, Time));
                    }
                }
            }

            /// <summary>
            /// A null argument means a free draw, which runs the action without charging; false is
            /// a paid single and true a paid ten-draw. The action opens the reward page, records
            /// analytics and adds the draw count to the daily LuckyDraw mission.
            /// </summary>
            public void Buy(bool? tenfold = default(bool?))
            {
                var action = new System.Action(()=>
                {
                    var multiple = (tenfold == true);
                    var count = multiple ? 10 : 1;
                    DEBUG.LogWithTag(Index, string.Format("Buy {0} {1}.", count, type));
                    UIManager.Instance.LotteryRewardPage.Open(type, multiple);
                    DataCollector.Collect
                    (
                        (type == Type.Gold) ? DataType.GachaGem :
                        DataType.GachaCoin,
                        count,
                        DataOperate.Add
                    );
                    MissionController.Instance.Collect(MissionController.MissionGroup.Daily, MissionController.MissionName.LuckyDraw, count);
                });

                // The action is handed to the purchase call, which decides whether it runs.
                if (tenfold != null)
                {
                    var price = GetPrice(type, tenfold.Value);
                    switch (type)
                    {
                        case Type.Silver:
                            GameManager.PurchaseActionWithCash(price, action);
                            break;
                        case Type.Gold:
                            GameManager.PurchaseActionWithDiamond(price, action);
                            break;
                    }
                }
                else
                {
                    action();
                }
            }

            /// <summary>
            /// Spends one free draw, stamps its time and runs Buy with no argument, so nothing is
            /// charged. Without network time this is allowed only during the guide and before any
            /// free draw, using the device clock. In every other case the call does nothing.
            /// </summary>
            public void AddTick()
            {
                if (NetworkTime.UtcNow.HasValue)
                {
                    Tick += 1;
                    Time = NetworkTime.UtcNow.Value;

                    Buy();
                }
                //不使用網路時間
                else if (GameManager.IsGuiding && Tick == 0)
                {
                    Tick += 1;
                    Time = DateTime.UtcNow;

                    Buy();
                }
            }

            /// <summary>
            /// Returns whether a free draw is available now and, when given a label, writes its
            /// text. With network time it first runs renew, then builds a deadline: silver is free
            /// 20 minutes after the last free draw while draws remain, otherwise at the UTC
            /// midnight after that draw. Gold is always free at the UTC midnight after its last
            /// free draw.
            /// </summary>
            public bool IsFree(UILabel label = null, Transform anchor = null)
            {
                if (NetworkTime.UtcNow.HasValue)
                {
                    renew();

                    switch (type)
                    {
                        case Type.Silver:
                            var tick = (OneSilverFreeMax - Tick);
                            // Example: Tick 1 stamped at 10:00 gives tick 2, a deadline of 10:20
                            // and the remain text "2/3". With Tick 3 the deadline is the next
                            // midnight, after which renew restores Tick to 0.
                            var backoff = tick > 0 ? Time.AddMinutes(OneSilverFreeInterval) : Time.Date.AddDays(1);
                            return isFree(backoff - NetworkTime.UtcNow.Value, string.Format("{0}/{1}", tick, OneSilverFreeMax), label, anchor);
                        case Type.Gold:
                            return isFree(Time.Date.AddDays(1) - NetworkTime.UtcNow.Value, "1", label, anchor);
                    }
                }
                //不使用網路時間
                else if (GameManager.IsGuiding && Tick == 0)
                {
                    if (label)
                    {
                        // With Tick 0 here, silver shows 3 remaining and gold 1.
                        var remain = type == Type.Gold ? 1 : OneSilverFreeMax - Tick;
                        if (anchor)
                        {
                            anchor.localScale = Vector3.one;
                        }
                        label.text = Localization.Format("lb-lottery-free-remain", remain);
                    }
                    return true;
                }

                if (label)
                {
                    if (anchor)
                    {
                        // Vector3.one + Vector3.down is (1, 0, 1), which flattens the anchor to
                        // hide it while the label is cleared.
                        anchor.localScale = Vector3.one + Vector3.down;
                    }
                    label.text = string.Empty;
                }
                return false;
            }

            /// <summary>
            /// Free once the deadline has passed, meaning the countdown is negative; the label then
            /// shows the remaining text, otherwise the time left.
            /// </summary>
            bool isFree(TimeSpan countdown, string remain, UILabel label, Transform anchor)
            {
                var remained = countdown.TotalSeconds < 0;
                if (label)
                {
                    if (anchor)
                    {
                        anchor.transform.localScale = Vector3.one;
                    }
                    label.text = !remained
                        ? Localization.Format("lb-lottery-free-countdown", format(countdown))
                        : Localization.Format("lb-lottery-free-remain", remain);
                }
                return remained;
            }

            /// <summary>
            /// Uses the TimeSpan components, so whole days are dropped. For example, 1 h 5 min 3 s
            /// gives "01:05:03" and 4 min 7 s gives "04:07".
            /// </summary>
            string format(TimeSpan ts)
            {
                // label 普遍用法： HH:MM:SS
                var hh = ts.Hours;
                var mm = ts.Minutes;
                var ss = ts.Seconds;
                return (hh > 0) ?
                    string.Format("{0:D2}:{1:D2}:{2:D2}", hh, mm, ss) :
                    string.Format("{0:D2}:{1:D2}", mm, ss);
            }
        }

        void Start()
        {
            // The reward page must be initialized before any Buy can open it.
            UIManager.Instance.LotteryRewardPage.Initialize();

            silver = new Record(Type.Silver);
            gold = new Record(Type.Gold);

            // Ten-draw prices are fixed, so they are written once. Single-draw labels change
            // between a price and free text in Refresh.
            lbTenSilver.text = (PriceOneSilver * DiscountTen).ToString("N0");
            lbTenGold.text = (PriceOneGold * DiscountTen).ToString("N0");

            Refresh();
        }

        void OnEnable()
        {
            OnLocalize();
        }

        public override void OnShow()
        {
            base.OnShow();
            goldBg.Play();
            sliverBg.Play();
        }

        /// <summary>
        /// Only English and the two Chinese variants get a discount text, with 10 and 9 passed in
        /// respectively; every other language clears it.
        /// </summary>
        void OnLocalize()
        {
            switch (Localization.language)
            {
                case "English":
                    lbDiscountTenGold.text = lbDiscountTenSilver.text = Localization.Format("lb-lottery-discount", 10);
                    break;
                case "Chinese":
                case "Chinese_Traditional":
                    lbDiscountTenGold.text = lbDiscountTenSilver.text = Localization.Format("lb-lottery-discount", 9);
                    break;
                default:
                    lbDiscountTenGold.text = lbDiscountTenSilver.text = string.Empty;
                    break;
            }
        }

        void LabelBuyOneSilver(bool free)
        {
            if (!free)
            {
                lbOneSilver.text = PriceOneSilver.ToString("N0");
            }
            else
            {
                lbOneSilver.text = Localization.Get("lb-lottery-buy-free");
            }
        }

        void LabelBuyOneGold(bool free)
        {
            if (!free)
            {
                lbOneGold.text = PriceOneGold.ToString("N0");
            }
            else
            {
                lbOneGold.text = Localization.Get("lb-lottery-buy-free");
            }
        }

        void Update()
        {
            if (Time.frameCount % 30 == 0)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Each kind's free state drives both its single-draw button text and its red dot.
        /// </summary>
        void Refresh()
        {
            var silverFree = silver.IsFree(lbSilver, anchorSilver);
            var goldFree = gold.IsFree(lbGold, anchorGold);

            LabelBuyOneSilver(silverFree);
            SilverButtonReddot.SetActive(silverFree);
            LabelBuyOneGold(goldFree);
            GoldButtonReddot.SetActive(goldFree);
        }

        void OnApplicationPause(bool pause)
        {
            _OnApplicationPause(pause);
        }

        /// <summary>
        /// On resume, refreshes inside the NetworkTime.Run callback so free checks run after that
        /// call reports back. On pause it refreshes at once.
        /// </summary>
        void _OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                NetworkTime.Run((datetime) =>
                {
                    Refresh();
                });
            }
            else
            {
                Refresh();
            }
        }

        /// <summary>
        /// Unknown kinds cost 0.
        /// </summary>
        public static int GetPrice(Type type, bool tenfold)
        {
            switch (type)
            {
                case Type.Silver:
                    return PriceOneSilver * (tenfold ? DiscountTen : 1);
                case Type.Gold:
                    return PriceOneGold * (tenfold ? DiscountTen : 1);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The single-draw button uses a free draw when one is available, otherwise a paid single.
        /// The ten-draw buttons are always paid.
        /// </summary>
        public void BuyOneSilver()
        {
            if (silver.IsFree())
            {
                silver.AddTick();
            }
            else
            {
                silver.Buy(false);
            }
        }
        public void BuyTenSilver()
        {
            silver.Buy(true);
        }
        public void BuyOneGold()
        {
            if (gold.IsFree())
            {
                gold.AddTick();
            }
            else
            {
                gold.Buy(false);
            }
        }
        public void BuyTenGold()
        {
            gold.Buy(true);
        }
    }
}
