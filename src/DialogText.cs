/// <summary>
/// Speech texts over characters.
/// </summary>
public class DialogText : HUDText
{
}
