using System;

/// <summary>
/// A save game file as the lists show it: its kind, its name (with extension) and the time it was
/// written. folder is the bug report's folder for BUG_REPORT saves (under the bug report
/// directory), or the folder of a file outside the saves folder; empty for a user's save.
/// </summary>
public class SaveGameFile
{
	public SaveGame.Type type;
	public string folder = "";
	public string filename = "";
	public DateTime timestamp;

	public override string ToString()
	{
		return "SaveGameFile - type:" + type + ", folder:" + folder + ", filename:" + filename;
	}
}
