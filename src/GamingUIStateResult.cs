/// <summary>
/// The result page, faded in over the HUD when the game ends.
/// </summary>
public abstract class GamingUIStateResult : GamingUIStateBase
{
    public override void onInitialized()
    {
        base.onInitialized();
        _context.Result.alpha = 0;
        _context.Result.blocksRaycasts = false;
    }

    public override void begin()
    {
        base.begin();
        DoFade(_context.Result, 1);
    }

    public override void end()
    {
        base.end();
        DoFade(_context.Result, 0);
    }

    public override void update(float deltaTime)
    {
    }
}
