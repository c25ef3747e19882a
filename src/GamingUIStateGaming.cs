/// <summary>
/// The game's HUD is shown.
/// </summary>
public class GamingUIStateGaming : GamingUIStateBase
{
    public override void begin()
    {
        base.begin();
        DoFade(_context.Gaming, 1);
    }

    public override void end()
    {
        base.end();
        DoFade(_context.Gaming, 0);
    }

    public override void update(float deltaTime)
    {
    }
}
