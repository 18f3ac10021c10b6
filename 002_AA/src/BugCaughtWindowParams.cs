/*
 * Data passed to the bug-caught notice: catch kind, report path and report text.
 */
using MiroRix.UI;

public class BugCaughtWindowParams : WindowParams
{
	public enum Type
	{
		AUTO,
		MANUAL
	}

	public Type type;
    public string fileName;
    public string message;
}
