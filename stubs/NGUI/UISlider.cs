// Stand-in for NGUI: UISlider, a progress bar the player drags (the drag itself is input, sent by whoever drags).
public class UISlider : UIProgressBar
{
}
