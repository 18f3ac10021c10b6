using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using BestHTTP;
using UnityEngine;

/// <summary>
/// Puts a multiplayer game where the joining players fetch it: the host uploads it under its game
/// id (a save, or for a new game the map when it is the host's own; core maps and workshop items
/// the players have already), and a client downloads it by that id. The store is at serverURL;
/// empty means the one beside the Photon relay, on the relay's port + 1.
/// </summary>
public class MultiplayerManager : ResourceSingleton<MultiplayerManager>
{
    /// <summary>Where a join started, so a failed join returns there.</summary>
    public enum JoinSource
    {
        _NONE,
        MultiplayerLobby,
        CoopCampaign1
    }

    public class MultiplayerResult
    {
        public bool wasSuccessful;
        public string error;
    }

    const string KIND_SAVE_GAME = "SaveGame";
    const string KIND_SCENARIO = "Scenario";
    const string KIND_NONE = "None";
    const string DOWNLOADED_SAVE_NAME = "_multiplayer_download" + SaveGameManager.EXTENSION;
    const string PASSWORD_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    public string serverURL = "";

    /// <summary>The save last downloaded (kept in the saves folder too); null when the game downloaded is a new one.</summary>
    public SaveGame activeSaveGame;

    /// <summary>Raised when an upload ends, successful or not.</summary>
    public event Action<MultiplayerResult> onUploadMultiplayerNewGameResult;

    /// <summary>Six letters and digits, without the look-alikes (0/O, 1/I).</summary>
    public string GeneratePrivatePassword()
    {
        byte[] random = Guid.NewGuid().ToByteArray();
        char[] password = new char[6];
        for (int i = 0; i < password.Length; ++i)
        {
            password[i] = PASSWORD_CHARS[random[i] % PASSWORD_CHARS.Length];
        }
        return new string(password);
    }

    /// <summary>A new game; null without settings or when the host's own map can't be read.</summary>
    public HTTPRequest UploadMultiplayerGame(MultiplayerGameSettings settings)
    {
        if (settings == null)
        {
            return null;
        }
        if (settings.scenarioGameType != ScenarioGame.Type.User)
        {
            return Upload(settings.gameId, KIND_NONE, "", new byte[0]);
        }
        string path = Path.Combine(ResourceSingleton<ScenarioManager>.Instance.GetScenarioDirectory(ScenarioGame.Type.User), settings.scenarioFilename);
        return File.Exists(path) ? Upload(settings.gameId, KIND_SCENARIO, settings.scenarioFilename, File.ReadAllBytes(path)) : null;
    }

    /// <summary>A saved game; null when the save can't be read.</summary>
    public HTTPRequest UploadMultiplayerSaveGame(MultiplayerGameSettings settings, SaveGameFile saveGameFile)
    {
        if (settings == null || saveGameFile == null)
        {
            return null;
        }
        string folder = string.IsNullOrEmpty(saveGameFile.folder) ? ResourceSingleton<SaveGameManager>.Instance.GetSaveGameDirectory() : saveGameFile.folder;
        string path = Path.Combine(folder, saveGameFile.filename);
        return File.Exists(path) ? Upload(settings.gameId, KIND_SAVE_GAME, saveGameFile.filename, File.ReadAllBytes(path)) : null;
    }

    /// <summary>
    /// Fetches the game and puts it where the load finds it: a save becomes activeSaveGame, a map
    /// goes into the user's maps under its name.
    /// </summary>
    public HTTPRequest DownloadMultiplayerGame(string gameId, Action<ServerResponse> onComplete)
    {
        return new HTTPRequest(GetGameUri(gameId), HTTPMethods.Get, (request, response) =>
        {
            ServerResponse result = new ServerResponse() { isSuccess = response != null && response.IsSuccess };
            result.message = response == null ? "Couldn't reach the multiplayer server" : result.isSuccess ? "" : "Couldn't download game " + gameId + ": " + response;
            if (result.isSuccess)
            {
                StoreDownload(HttpUtility.ParseQueryString(response.DataAsText));
            }
            if (onComplete != null)
            {
                onComplete(result);
            }
        });
    }

    void StoreDownload(NameValueCollection game)
    {
        byte[] data = Convert.FromBase64String(game["data"] ?? "");
        activeSaveGame = null;
        if (game["kind"] == KIND_SAVE_GAME)
        {
            SaveGameManager saveGameManager = ResourceSingleton<SaveGameManager>.Instance;
            File.WriteAllBytes(Path.Combine(saveGameManager.GetSaveGameDirectory(), DOWNLOADED_SAVE_NAME), data);
            activeSaveGame = saveGameManager.GetSaveGame(new SaveGameFile() { type = SaveGame.Type.USER, filename = DOWNLOADED_SAVE_NAME });
        }
        else if (game["kind"] == KIND_SCENARIO)
        {
            ScenarioManager scenarioManager = ResourceSingleton<ScenarioManager>.Instance;
            File.WriteAllBytes(Path.Combine(scenarioManager.GetScenarioDirectory(ScenarioGame.Type.User), Path.GetFileName(game["name"])), data);
            scenarioManager.RefreshScenarios(ScenarioGame.Type.User);
        }
    }

    HTTPRequest Upload(string gameId, string kind, string name, byte[] data)
    {
        HTTPRequest request = new HTTPRequest(GetGameUri(gameId), HTTPMethods.Put, (req, response) =>
        {
            MultiplayerResult result = new MultiplayerResult() { wasSuccessful = response != null && response.IsSuccess };
            result.error = response == null ? "Couldn't reach the multiplayer server" : result.wasSuccessful ? "" : "Couldn't upload game: " + response;
            Debug.LogFormat("MultiplayerManager.Upload - game: {0}, kind: {1}, bytes: {2}, result: {3}", gameId, kind, data.Length, result.wasSuccessful);
            if (onUploadMultiplayerNewGameResult != null)
            {
                onUploadMultiplayerNewGameResult(result);
            }
        });
        request.AddField("kind", kind);
        request.AddField("name", name);
        request.AddField("data", Convert.ToBase64String(data));
        return request;
    }

    Uri GetGameUri(string gameId)
    {
        string baseUrl = string.IsNullOrEmpty(serverURL) ? "http://127.0.0.1:" + (new Photon.Realtime.AppSettings().Port + 1) + "/" : serverURL;
        return new Uri(baseUrl + "games/" + Uri.EscapeDataString(gameId));
    }
}
