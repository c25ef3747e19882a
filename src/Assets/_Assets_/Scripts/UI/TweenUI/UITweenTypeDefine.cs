namespace Assets._Assets_.Scripts.UI.TweenUI
{
    /// <summary>
    /// How a page comes and goes: its child position tweens, a fade or a zoom.
    /// </summary>
    public enum UITweenTypeDefine
    {
        Special,
        Alpha,
        Scale
    }
}
