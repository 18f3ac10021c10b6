/// <summary>
/// Feedback state an input state keeps for the interaction under way; the sculpt state makes a
/// fresh one each time it starts, and nothing reads it yet.
/// </summary>
public class InteractionFeedback
{
}
