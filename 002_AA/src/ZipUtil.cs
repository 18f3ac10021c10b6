using System.IO;
using System.IO.Compression;

/// <summary>
/// Zip archives of files on disk.
/// </summary>
public static class ZipUtil
{
	/// <summary>
	/// Writes (or overwrites) zipPath with the given files, each stored under its path relative to
	/// baseDirectory.
	/// </summary>
	public static void Zip(string zipPath, string baseDirectory, string[] files)
	{
		if (File.Exists(zipPath))
		{
			File.Delete(zipPath);
		}
		using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
		{
			foreach (string file in files)
			{
				string entryName = Path.GetRelativePath(baseDirectory, file).Replace(Path.DirectorySeparatorChar, '/');
				archive.CreateEntryFromFile(file, entryName);
			}
		}
	}
}
