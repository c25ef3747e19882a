/*
 * Displays one lottery reward: a frame sprite chosen by reward type, the reward icon, and an
 * "x"-prefixed amount on the label for that type. Initialize hides all labels and effects, and
 * SetValue fills them. Show plays the appearance tween and then enables the show effect and, for
 * special rewards, the special effect and sound.
 */
using UnityEngine;

using DG.Tweening;

namespace Lottery
{
    public class LotteryRewardItem : MonoBehaviour
    {
        public UISprite rect;
        public UISprite icon;
        public UILabel lbCoins;
        public UILabel lbDiamonds;
        public UILabel lbPower;
        public UILabel lbItem;
        public UILabel lbFragment;
        public GameObject psShow;
        public GameObject psSpecial;

        public AudioClip acSpecial;

        private RewardInfo info = null;

        /// <summary>
        /// Must run before the item is reused, because SetValue turns on only its own label and
        /// never turns the others off.
        /// </summary>
        public void Initialize()
        {
            lbCoins.gameObject.SetActive(false);
            lbDiamonds.gameObject.SetActive(false);
            lbPower.gameObject.SetActive(false);
            lbItem.gameObject.SetActive(false);
            lbFragment.gameObject.SetActive(false);
            
            psShow.SetActive(false);
            psSpecial.SetActive(false);

            info = null;
        }

        public void SetValue(RewardInfo reward)
        {
            // Fragments get the fragment frame, and every other reward type gets the normal one.
            rect.spriteName = reward.rewardType == RewardType.Fragment ? "碎片图标" : "普通图标";
            icon.spriteName = reward.sprite;
            icon.MakePixelPerfect();

            // The amount uses N0 grouping, so 1200 becomes "x1,200" in an English culture. An
            // unknown reward type sets no label.
            var valStr = "x" + reward.value.ToString("N0");
            switch (reward.rewardType)
            {
                case RewardType.Coin:
                    lbCoins.gameObject.SetActive(true);
                    lbCoins.text = valStr;
                    break;
                case RewardType.Diamond:
                    lbDiamonds.gameObject.SetActive(true);
                    lbDiamonds.text = valStr;
                    break;
                case RewardType.Power:
                    lbPower.gameObject.SetActive(true);
                    lbPower.text = valStr;
                    break;
                case RewardType.Item:
                    lbItem.gameObject.SetActive(true);
                    lbItem.text = valStr;
                    break;
                case RewardType.Fragment:
                    lbFragment.gameObject.SetActive(true);
                    lbFragment.text = valStr;
                    break;
                default:
                    break;
            }

            // Kept for Show, whose callback reads info.special, so SetValue has to come before
            // Show.
            info = reward;
        }

        public void Show(float time)
        {
            this._TweenAlpha(true, time, () =>
            {
                psShow.SetActive(true);
                //动画播完后, 判断包含特殊物品, 闪亮光效
                psSpecial.SetActive(info.special);

                if (info.special)
                {
                    AudioController.Instance.PlayAudioEffect(acSpecial, false);
                }
            });
        }
    }
}
