/// <summary>
/// The part of a body that a hit zone covers.
/// </summary>
public enum E_BodyPart
{
    Body,
    Head,
}
