using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using BestHTTP;
using MiroRix.UI;
using UnityEngine;

/// <summary>
/// Bug reports: a report is a folder under persistentDataPath/BugReports holding the running game's
/// save ("name.colonistsgame"), copies of the newest and oldest autosaves ("_last_autosave",
/// "_oldest_autosave"), for a replay the commands still to come (continue_commands.colonistsucs)
/// and report.txt; the folder is zipped beside it and the zip is uploaded to the bug report server
/// (ProjectRomeSettings.bugReportURL; empty keeps reports local). The server lists the uploaded
/// reports, and a listed report can be downloaded back into the folder to be loaded or replayed.
/// </summary>
public static class BugReportManager
{
	/// <summary>
	/// The server's list of uploaded reports.
	/// </summary>
	[Serializable]
	public class BugReportResults
	{
		public BugReport[] results = new BugReport[0];
	}

	/// <summary>
	/// The reports fetched by the last LoadBugReportGames; empty until one succeeds.
	/// </summary>
	public static BugReportResults bugReportResults = new BugReportResults();

	/// <summary>
	/// The name of the newest report (its folder, save and zip are named after it).
	/// </summary>
	public static string lastBugReportFilename;

	private static bool isQueued;
	private static bool isWriting;

	public static string GetUserBugReportDirectory()
	{
		string path = Path.Combine(Application.persistentDataPath, "BugReports");
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>
	/// For code that finds a fault in the middle of its work (e.g. while the game is being saved):
	/// the report is written at the end of the frame, once. Faults found while a report is being
	/// written (its own save) are not reported again.
	/// </summary>
	public static void QueueRegisterBug(Exception exception, bool isSilent, string message)
	{
		if (isQueued || isWriting)
		{
			return;
		}
		isQueued = true;
		CoreManager.instance.StartCoroutine(RegisterQueuedBugCo(exception, isSilent, message));
	}

	private static IEnumerator RegisterQueuedBugCo(Exception exception, bool isSilent, string message)
	{
		yield return new WaitForEndOfFrame();
		isQueued = false;
		Register(BugCaughtWindowParams.Type.AUTO, exception, isSilent, message, false, null);
	}

	/// <summary>
	/// Writes and uploads a report of the running game. The user asked for it unless an exception
	/// is given; unless silent, the upload notice and then the report's location are shown.
	/// </summary>
	public static void RegisterBug(Exception exception, bool isSilent = false, string message = "")
	{
		Register(exception != null ? BugCaughtWindowParams.Type.AUTO : BugCaughtWindowParams.Type.MANUAL, exception, isSilent, message, false, null);
	}

	/// <summary>
	/// A report during a replay, holding the replay's commands still to come, so that the replay
	/// can be continued from the report's save.
	/// </summary>
	public static void RegisterOngoingReplayBug()
	{
		Register(BugCaughtWindowParams.Type.MANUAL, null, false, "Ongoing replay", false, Game.instance.userCommandQueue.GetPendingCommands());
	}

	/// <summary>
	/// A silent report of a multiplayer desync, at the end of the current frame; the coroutine ends
	/// once the upload has finished. With keepUserSave the save also stays among the user's saves
	/// as "lastBugReportFilename.colonistsgame" (the resync sends it to the other players).
	/// </summary>
	public static IEnumerator RegisterDesyncBugCo(bool keepUserSave)
	{
		yield return new WaitForEndOfFrame();
		HTTPRequest request = Register(BugCaughtWindowParams.Type.AUTO, null, true, "Multiplayer desync", keepUserSave, null);
		while (request != null && (request.State == HTTPRequestStates.Queued || request.State == HTTPRequestStates.Processing))
		{
			yield return null;
		}
	}

	/// <summary>
	/// Fetches the server's list of reports into bugReportResults (left as it was on failure).
	/// </summary>
	public static IEnumerator LoadBugReportGames()
	{
		HTTPRequest request = Send(new HTTPRequest(GetServerUri("bug_reports"), HTTPMethods.Get, null));
		if (request == null)
		{
			yield break;
		}
		while (request.State != HTTPRequestStates.Finished && request.State != HTTPRequestStates.Error)
		{
			yield return null;
		}
		if (request.Response != null && request.Response.IsSuccess)
		{
			BugReportResults results = Newtonsoft.Json.JsonConvert.DeserializeObject<BugReportResults>(request.Response.DataAsText);
			bugReportResults = results != null && results.results != null ? results : new BugReportResults();
		}
		else
		{
			Debug.LogErrorFormat("Couldn't fetch bug reports: {0}", request.Response != null ? request.Response.ToString() : request.Exception.Message);
		}
	}

	/// <summary>
	/// Downloads a listed report's zip and unpacks it into its folder (named after the zip), where
	/// the bug reports window lists it.
	/// </summary>
	public static IEnumerator DownloadBugReportGameCo(string filename)
	{
		HTTPRequest request = Send(new HTTPRequest(GetServerUri("bug_reports/" + Uri.EscapeDataString(filename)), HTTPMethods.Get, null));
		if (request == null)
		{
			yield break;
		}
		while (request.State != HTTPRequestStates.Finished && request.State != HTTPRequestStates.Error)
		{
			yield return null;
		}
		if (request.Response == null || !request.Response.IsSuccess)
		{
			Debug.LogErrorFormat("Couldn't download bug report {0}: {1}", filename, request.Response != null ? request.Response.ToString() : request.Exception.Message);
			yield break;
		}
		string folder = Path.Combine(GetUserBugReportDirectory(), Path.GetFileNameWithoutExtension(Path.GetFileName(filename)));
		using (ZipArchive archive = new ZipArchive(new MemoryStream(request.Response.Data)))
		{
			archive.ExtractToDirectory(folder, true);
		}
		Debug.LogFormat("Downloaded bug report: {0}", folder);
	}

	/// <summary>
	/// Writes the report folder and its zip, then uploads the zip; returns the upload (null when
	/// there is no server).
	/// </summary>
	private static HTTPRequest Register(BugCaughtWindowParams.Type type, Exception exception, bool isSilent, string message, bool keepUserSave, List<UserCommand> continueCommands)
	{
		string name = "BugReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
		for (int i = 2; Directory.Exists(Path.Combine(GetUserBugReportDirectory(), name)); i++)
		{
			name = "BugReport_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + i;
		}
		lastBugReportFilename = name;
		string folder = Path.Combine(GetUserBugReportDirectory(), name);
		Directory.CreateDirectory(folder);

		string report = GetReportText(type, exception, message);
		File.WriteAllText(Path.Combine(folder, "report.txt"), report);
		if (Game.instance != null)
		{
			isWriting = true;
			try
			{
				WriteGame(name, folder, keepUserSave, continueCommands);
			}
			finally
			{
				isWriting = false;
			}
		}

		string zipPath = folder + ".zip";
		ZipUtil.Zip(zipPath, folder, Directory.GetFiles(folder));
		Debug.LogFormat("Bug report written: {0}", folder);

		BugUploadingWindow uploadingWindow = null;
		HTTPRequest request = new HTTPRequest(GetServerUri("bug_reports"), HTTPMethods.Post, (req, response) =>
		{
			Debug.LogFormat("Bug report upload {0}: {1}", name, response != null ? response.ToString() : req.Exception.Message);
			if (!isSilent)
			{
				if (uploadingWindow != null)
				{
					uploadingWindow.ClickClose();
				}
				OpenBugCaughtWindow(type, folder, report);
			}
		});
		request.AddField("filename", name + ".zip");
		request.AddField("user", ProjectRomeUser.me.name);
		request.AddField("version", ResourceSingleton<ProjectRomeSettings>.Instance.version);
		request.AddField("message", report);
		request.AddField("date", DateTime.Now.ToString("u"));
		request.AddBinaryData("report", File.ReadAllBytes(zipPath), name + ".zip", "application/zip");

		request = Send(request);
		if (!isSilent)
		{
			if (request != null)
			{
				uploadingWindow = WindowManager.instance.OpenWindowOverlay<BugUploadingWindow>(new BugUploadingWindowParams { zipFileName = zipPath });
			}
			else
			{
				OpenBugCaughtWindow(type, folder, report);
			}
		}
		return request;
	}

	private static void OpenBugCaughtWindow(BugCaughtWindowParams.Type type, string folder, string report)
	{
		WindowManager.instance.OpenWindowOverlay<BugCaughtWindow>(new BugCaughtWindowParams { type = type, fileName = folder, message = report });
	}

	/// <summary>
	/// The running game's save goes into the folder (written among the user's saves and moved, or
	/// copied with keepUserSave), with the user's newest and oldest autosaves and the continue
	/// commands when there are any.
	/// </summary>
	private static void WriteGame(string name, string folder, bool keepUserSave, List<UserCommand> continueCommands)
	{
		SaveGameManager saveGameManager = ResourceSingleton<SaveGameManager>.Instance;
		saveGameManager.WriteSaveGame(name, false);
		string savePath = Path.Combine(saveGameManager.GetSaveGameDirectory(), name + SaveGameManager.EXTENSION);
		string reportSavePath = Path.Combine(folder, name + SaveGameManager.EXTENSION);
		if (keepUserSave)
		{
			File.Copy(savePath, reportSavePath);
		}
		else
		{
			File.Move(savePath, reportSavePath);
		}

		List<FileInfo> autosaves = new List<FileInfo>(new DirectoryInfo(saveGameManager.GetSaveGameDirectory()).GetFiles("*autosave*" + SaveGameManager.EXTENSION, new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }));
		autosaves.Sort((a, b) => b.LastWriteTime.CompareTo(a.LastWriteTime));
		if (autosaves.Count > 0)
		{
			autosaves[0].CopyTo(Path.Combine(folder, "_last_autosave" + SaveGameManager.EXTENSION));
		}
		if (autosaves.Count > 1)
		{
			autosaves[autosaves.Count - 1].CopyTo(Path.Combine(folder, "_oldest_autosave" + SaveGameManager.EXTENSION));
		}

		if (continueCommands != null && continueCommands.Count > 0)
		{
			UserCommandSet commandSet = new UserCommandSet { bundleVersion = Game.LATEST_BUNDLE_VERSION, commands = continueCommands };
			byte[] bytes = saveGameManager.SerialiseToBytes(buffer => commandSet.Serialise(buffer, 0));
			using (GZipStream gzip = new GZipStream(File.Create(Path.Combine(folder, "continue_commands.colonistsucs")), System.IO.Compression.CompressionLevel.Fastest))
			{
				gzip.Write(bytes, 0, bytes.Length);
			}
		}
	}

	private static string GetReportText(BugCaughtWindowParams.Type type, Exception exception, string message)
	{
		ProjectRomeSettings settings = ResourceSingleton<ProjectRomeSettings>.Instance;
		StringBuilder text = new StringBuilder();
		text.AppendLine("Type: " + type);
		text.AppendLine("Date: " + DateTime.Now.ToString("u"));
		text.AppendLine("Version: " + settings.version + " (bundle " + settings.bundleVersion + ", " + settings.platformType + ")");
		text.AppendLine("User: " + ProjectRomeUser.me.name + " (" + ProjectRomeUser.me.GetUniqueId() + ")");
		if (Game.instance != null)
		{
			text.AppendLine("Game tick: " + Game.instance.gameTick);
		}
		if (!string.IsNullOrEmpty(message))
		{
			text.AppendLine(message);
		}
		if (exception != null)
		{
			text.AppendLine(exception.ToString());
		}
		return text.ToString();
	}

	/// <summary>
	/// An address on the bug report server; null when none is set.
	/// </summary>
	private static Uri GetServerUri(string path)
	{
		string url = ResourceSingleton<ProjectRomeSettings>.Instance.bugReportURL;
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}
		return new Uri(new Uri(url.EndsWith("/") ? url : url + "/"), path);
	}

	/// <summary>
	/// Sends the request, or returns null without sending when there is no server.
	/// </summary>
	private static HTTPRequest Send(HTTPRequest request)
	{
		if (request.Uri == null)
		{
			Debug.Log("No bug report server set (ProjectRomeSettings.bugReportURL)");
			return null;
		}
		return request.Send();
	}
}
