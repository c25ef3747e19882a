/// <summary>
/// The seven-day sign-in: one reward a day for the first seven days.
/// </summary>
public class SevenDayPopup : BaseViewPage
{
    public void showSignInItems()
    {
        throw new System.NotImplementedException();
    }

    public void OnReceive()
    {
        throw new System.NotImplementedException();
    }

    public void OnCloseBtnClick()
    {
        UIManager.Instance.ClosePopPage(this);
    }
}
