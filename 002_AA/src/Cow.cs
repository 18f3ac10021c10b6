/// <summary>
/// Animal subtype that adds nothing to the base class.
/// </summary>
public class Cow : Animal
{
}
