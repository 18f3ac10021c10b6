/// <summary>
/// A field whose trees grow on their own (an orchard's); the pointer shows a field tooltip over it
/// as over a plantable field.
/// </summary>
public class TreeField : Structure
{
}
