/// <summary>
/// One bug report as the bug report server lists it: who sent it from which game version, their
/// message, when (as the server formats it) and the name of its saved game file.
/// </summary>
public class BugReport
{
	public string user;
	public string version;
	public string message;
	public string date;
	public string filename;
}
