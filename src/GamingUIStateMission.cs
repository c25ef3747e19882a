/// <summary>
/// The mission screen: the HUD with the level's tips shown.
/// </summary>
public class GamingUIStateMission : GamingUIStateBase
{
    public override void begin()
    {
        base.begin();
        DoFade(_context.Gaming, 1);
        _context.Tips.gameObject.SetActive(true);
    }

    public override void end()
    {
        base.end();
        _context.Tips.gameObject.SetActive(false);
    }

    public override void update(float deltaTime)
    {
    }
}
