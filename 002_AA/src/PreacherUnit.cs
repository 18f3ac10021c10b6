/// <summary>
/// Declares no members of its own; everything comes from Unit.
/// </summary>
public class PreacherUnit : Unit
{
}
