namespace Lottery
{
    /// <summary>
    /// What a draw won: it rolls the rewards and shows them as tiles.
    /// </summary>
    public class LotteryRewardPage : BaseViewPage
    {
        public void Initialize()
        {
            throw new System.NotImplementedException();
        }

        public void Open(LotteryViewPage.Type type, bool multiple)
        {
            throw new System.NotImplementedException();
        }

        public void Close()
        {
            UIManager.Instance.ClosePopPage(this);
        }
    }
}
