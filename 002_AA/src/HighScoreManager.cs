/*
 * Keeps the local player's own high scores and per-scenario leaderboards, fetched from a web
 * service through BestHTTP, and builds score submissions. The scenario enum overloads turn the ID
 * into its integer string, and that string keys every cache and form field. GetMyScores fills
 * myScores at startup. FetchScores and the submit methods return unsent requests, and their
 * callbacks update myScores, highScoreDict and highScoreLastFetchDict before calling the caller's
 * responseFunc. A submission can be built now, held in queuedSubmitReq and sent later with a save
 * zip attached, or several can be sent one after another from parallel lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MiroRix;
using UnityEngine;

using BestHTTP;

using System.Text;

using Newtonsoft.Json;
using UnityEngine.Networking;

using System.Security.Cryptography;

#region Server Response Classes
    /// <summary>
    /// Result handed to each responseFunc callback; message holds an error text on failure and is
    /// empty on success.
    /// </summary>
    public class ServerResponse
    {
        public bool isSuccess;
        public string message;
        public JSONWrapper json; // For HighScores return a JSONWrapper object in case we need to get other variables like Rank                
    }
        
    /// <summary>
    /// Field names match the JSON keys the server returns, because JsonUtility fills fields by
    /// name; Score stays the string it was received as.
    /// </summary>
    [Serializable]
    public class HighScoreEntry
    {
        public string Created;
        public string ScenarioID;
        public string ScenarioName;
        public string PlayerID;
        public string PlayerName;
        public string Player2ID;
        public string Player2Name;
        public string Score;
        public int Rank;

        /// <summary>
        /// Set to true locally by OnReturnSubmitRequest when a submission improved the stored
        /// score.
        /// </summary>
        public bool isNew;

          public override string ToString()
          {
                // Produces "ScenarioID:Score", e.g. "5:1200".
                return ReusableData.FormatString("{0}:{1}", this.ScenarioID, Score);
          }
    }
#endregion

public class HighScoreManager : ResourceSingleton<HighScoreManager>
{
    /// <summary>
    /// Key for the HMAC-SHA256 that signs each submission in SubmitHighScore.
    /// </summary>
    private const string HASH_SECRET = "HASH_SECRET_PLACEHOLDER";
    /// <summary>
    /// Read on each use, so a change to the settings value affects the next request built.
    /// </summary>
    private static string baseURL => ResourceSingleton<ProjectRomeSettings>.Instance.highScoreURL;
    private const float MINIMUM_CHECK_HIGH_SCORE_INTERVAL = 300f; // 5 minutes

    /// <summary>
    /// The local player's best score per scenario, one entry per ScenarioID string. It is replaced
    /// wholesale by OnReturnMyScoresRequest and patched by OnReturnSubmitRequest.
    /// </summary>
    private List<HighScoreEntry> myScores = new List<HighScoreEntry>();
    /// <summary>
    /// Leaderboard per scenario, paired with the Time.time of its last successful fetch;
    /// HasLatestScoresByScenario compares the two against the 300-second interval.
    /// </summary>
    private Dictionary<string, HighScoreEntry[]> highScoreDict = new Dictionary<string, HighScoreEntry[]>();
    private Dictionary<string, float> highScoreLastFetchDict = new Dictionary<string, float>();

    #region Queueing
        /// <summary>
        /// Holds at most one submission; QueueSubmitHighScore overwrites any earlier one and
        /// SubmitQueuedHighScore clears it.
        /// </summary>
        HTTPRequest queuedSubmitReq;
        /// <summary>
        /// Parallel lists for SubmitAllHighScores: index 0 of each is the next score to send, and
        /// both lists shrink together.
        /// </summary>
        List<ScenarioID> queuedScenarioIds;
        List<int> queuedTicksList;
    #endregion

    /// <summary>
    /// Only starts the fetch of the player's own scores; myScores stays empty until that response
    /// arrives.
    /// </summary>
    public void Init()
    {
        GetMyScores();
    }

    /// <summary>
    /// Sends immediately with no caller callback, so success shows only through myScores and the
    /// leaderboard frontier update, and a failure reports to no one.
    /// </summary>
    void GetMyScores()
    {
        string url = baseURL + "scores_player/?playerID=" + ProjectRomeUser.me.GetUniqueId() + "&v=" + ResourceSingleton<ProjectRomeSettings>.Instance.apiVersion;
        Debug.Log("GetScores() - url:" + url);

        HTTPRequest request = new HTTPRequest(new System.Uri(url), HTTPMethods.Get, (retRequest, retResponse) => OnReturnMyScoresRequest(retRequest, retResponse, null));

        request.Send();            
    }

    /// <summary>
    /// Casts the enum to its integer and uses the decimal string as the key, e.g. value 5 becomes
    /// "5".
    /// </summary>
    public HighScoreEntry GetMyScore(ScenarioID scenarioId)
    {
        return GetMyScore(((int)scenarioId).ToString());
    }

    /// <summary>
    /// Linear search; returns null when the player has no score for mapId or myScores has not been
    /// fetched yet.
    /// </summary>
    public HighScoreEntry GetMyScore(string mapId)
    {
        foreach(HighScoreEntry he in myScores)
        {
            if (he.ScenarioID == mapId)
            {
                return he;
            }
        }
        
        return null;
    }

    public bool HasLatestScoresByScenario(ScenarioID scenarioId)
    {
        return HasLatestScoresByScenario(((int)scenarioId).ToString());
    }

    /// <summary>
    /// highScoreLastFetchDict is read only after the key check on highScoreDict, and both get the
    /// key in OnReturnHighScoresRequest.
    /// </summary>
    public bool HasLatestScoresByScenario(string mapId)
    {
        if (!highScoreDict.ContainsKey(mapId))
            return false;

        // Fetched at Time.time 100, a check at 350 (difference 250) counts as fresh and one at 401
        // as stale. The -999999 written after a successful submit always counts as stale.
        if (Time.time - highScoreLastFetchDict[mapId] > MINIMUM_CHECK_HIGH_SCORE_INTERVAL)
            return false;

        return true;
    }


    public HighScoreEntry[] GetScoresByScenario(ScenarioID scenarioId)
    {
        return GetScoresByScenario(((int)scenarioId).ToString());
    }
    
    /// <summary>
    /// Indexes the dictionary directly, so mapId must already have been fetched;
    /// HasLatestScoresByScenario or a successful FetchScores response tells whether it is there.
    /// </summary>
    public HighScoreEntry[] GetScoresByScenario(string mapId)
    {
        return highScoreDict[mapId];
    }

    public HTTPRequest FetchScores(ScenarioID scenarioId, System.Action<ServerResponse> responseFunc = null)
    {
        return FetchScores(((int)scenarioId).ToString(), responseFunc);
    }

    /// <summary>
    /// Builds the request but does not send it, so the caller must call Send(). It asks for the
    /// first 100 entries and includes the player's ID in the query. The response is stored in
    /// highScoreDict under mapId.
    /// </summary>
    public HTTPRequest FetchScores(string mapId, System.Action<ServerResponse> responseFunc = null)
    {
        var uri = new System.Uri(baseURL + "scores/?scenarioID=" + mapId + "&limit=100&offset=0&PlayerID=" + ProjectRomeUser.me.GetUniqueId() + "&v=" + ResourceSingleton<ProjectRomeSettings>.Instance.apiVersion);

        return new HTTPRequest(uri, HTTPMethods.Get, (retRequest, retResponse) => OnReturnHighScoresRequest(mapId, retRequest, retResponse, responseFunc));
    }

    /// <summary>
    /// Keeps references to the caller's lists rather than copies, so those lists are emptied as
    /// submissions go out. Each response, success or not, triggers the next send, so only one
    /// request is in flight at a time. Empty lists send nothing.
    /// </summary>
    public void SubmitAllHighScores(List<ScenarioID> scenarioIds, List<int> ticksList)
    {
        queuedScenarioIds = scenarioIds;
        queuedTicksList = ticksList;
        CheckNextHighScoreSubmit();
    }

    void CheckNextHighScoreSubmit()
    {
        if (queuedScenarioIds.Count>0)
        {
            // Uses an empty player 2 and an empty zip path, so each one is a solo submission
            // without save data.
            HTTPRequest submitReq = SubmitHighScore(((int)queuedScenarioIds[0]).ToString(), queuedTicksList[0], "","","",OnReturnSubmitHighScore);
            // The heads are removed before sending, so the callback chain sees the next pair.
            queuedScenarioIds.RemoveAt(0);
            queuedTicksList.RemoveAt(0);
            if (submitReq!=null){
                submitReq.Send();
            }
        }
    }

    void OnReturnSubmitHighScore(ServerResponse response)
    {
        CheckNextHighScoreSubmit();
    }

    /// <summary>
    /// Writes the "_submit" save that the submission zip is built from; CreateSubmitFile also does
    /// this write itself.
    /// </summary>
    public void AutoSaveGame()
    {
        ResourceSingleton<SaveGameManager>.Instance.WriteSaveGame("_submit", false);
    }

    /// <summary>
    /// Builds the request now but holds it unsent; the saveGameZipPath given here is attached only
    /// if the file already exists at this moment.
    /// </summary>
    public void QueueSubmitHighScore(ScenarioID scenarioId, int score, string player2Id, string player2Name, string saveGameZipPath, System.Action<ServerResponse> responseFunc)
    {
        queuedSubmitReq = SubmitHighScore(scenarioId, score, player2Id, player2Name, saveGameZipPath, responseFunc);
    }

    public void QueueSubmitHighScore(string mapId, int score, string player2Id, string player2Name, string saveGameZipPath, System.Action<ServerResponse> responseFunc)
    {
        queuedSubmitReq = SubmitHighScore(mapId, score, player2Id, player2Name, saveGameZipPath, responseFunc);
    }

    public bool HasQueuedHighScore()
    {
        return queuedSubmitReq != null;
    }

    /// <summary>
    /// Needs a queued request, so check HasQueuedHighScore first. It attaches the zip if present,
    /// swaps in responseFunc, empties the queue and returns the request for the caller to Send().
    /// </summary>
    public HTTPRequest SubmitQueuedHighScore(string saveGameZipPath, System.Action<ServerResponse> responseFunc)
    {
        if (!string.IsNullOrEmpty(saveGameZipPath) && File.Exists(saveGameZipPath))
        {
            queuedSubmitReq.AddBinaryData("ScoreData", File.ReadAllBytes(saveGameZipPath), "submit.zip");
        }
        // The callback is rebuilt around the new responseFunc. mapId is read back from the
        // request's own ScenarioID form field, which SubmitHighScore always adds.
        queuedSubmitReq.Callback = (retRequest, retResponse) =>
        {
            OnReturnSubmitRequest(retRequest.GetFormFields().Find(f=>f.Name == "ScenarioID").Text, retRequest, retResponse, responseFunc);
        };

        HTTPRequest temp = queuedSubmitReq;
        queuedSubmitReq = null;
        return temp;
    }

    public HTTPRequest SubmitHighScore(ScenarioID scenarioId, int score, string player2Id, string player2Name, string saveGameZipPath, System.Action<ServerResponse> responseFunc)
    {
        return SubmitHighScore(((int)scenarioId).ToString(), score, player2Id, player2Name, saveGameZipPath, responseFunc);
    }

    /// <summary>
    /// Builds an unsent multipart POST. With a player 2, the two IDs are ordered so both clients
    /// send the same PlayerID/Player2ID pair. For example, local "7" with partner "3" puts "7"
    /// first, and on the partner's client ("3" with partner "7") the else branch also puts "7"
    /// first.
    /// </summary>
    public HTTPRequest SubmitHighScore(string mapId, int score, string player2Id, string player2Name, string saveGameZipPath, System.Action<ServerResponse> responseFunc)
    {
        Debug.Log("SubmitHighScore - score:" + score);

        HTTPRequest submitReq = new HTTPRequest(new Uri(baseURL+ "submit_score"), HTTPMethods.Post, (retRequest, retResponse) => OnReturnSubmitRequest(mapId, retRequest, retResponse, responseFunc));

        submitReq.FormUsage = BestHTTP.Forms.HTTPFormUsage.Multipart;
        
        submitReq.AddField("Version", ResourceSingleton<ProjectRomeSettings>.Instance.bundleVersion.ToString());

        var uniqueId = ProjectRomeUser.me.GetUniqueId();
        // SUBMIT MULTIPLAYER RESULTS
        if (!String.IsNullOrEmpty(player2Id))
        {
            Debug.LogFormat("string.CompareOrdinal(player2Id, player1Id): {0}", string.CompareOrdinal(player2Id, uniqueId));
            if (string.CompareOrdinal(player2Id, uniqueId) < 0)
            {
                submitReq.AddField("PlayerID", uniqueId);
                submitReq.AddField("PlayerName", ProjectRomeUser.me.name);
                submitReq.AddField("Player2ID", player2Id);
                submitReq.AddField("Player2Name", player2Name);
            }
            else
            {
                submitReq.AddField("PlayerID", player2Id);
                submitReq.AddField("PlayerName", player2Name);
                submitReq.AddField("Player2ID", uniqueId);
                submitReq.AddField("Player2Name", ProjectRomeUser.me.name);
            }
        }
        // SUBMIT SOLO RESULTS
        else
        {
            submitReq.AddField("PlayerID", uniqueId);
            submitReq.AddField("PlayerName", ProjectRomeUser.me.name);
        }

        submitReq.AddField("ScenarioID", mapId);
        submitReq.AddField("Score", score.ToString());

        // The signed string is the local player's ID, name, map and score joined with no
        // separators, e.g. "42", "Ann", "5" and 1200 give "42Ann51200". A multiplayer submission
        // still signs with the local player, not the ordered PlayerID.
        string compareStr = ProjectRomeUser.me.GetUniqueId() + ProjectRomeUser.me.name + mapId + score;

        // Encrypt HASH
        ASCIIEncoding encoding = new ASCIIEncoding();

        byte[] keyByte = encoding.GetBytes(HASH_SECRET);
        byte[] messageBytes = encoding.GetBytes(compareStr);

        using (HMACSHA256 hmacsha256 = new HMACSHA256(keyByte))
        {
            byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
            // The 32-byte digest becomes 64 lowercase hex characters.
            string hashString = ByteToString(hashmessage);


            submitReq.AddField("Code", hashString);
        }

        // A missing or empty path sends no ScoreData part at all.
        if (!string.IsNullOrEmpty(saveGameZipPath) && File.Exists(saveGameZipPath))
        {
            submitReq.AddBinaryData("ScoreData", File.ReadAllBytes(saveGameZipPath), "submit.zip");
        }

        return submitReq;
    }

    /// <summary>
    /// Packages the save the same way as CreateSubmitFile after registering a bug report, then
    /// deletes the whole TempSubmit folder, zip included.
    /// </summary>
    public void TempTestBugReport()
    {
        BugReportManager.RegisterBug(null, true, "");
        ResourceSingleton<SaveGameManager>.Instance.WriteSaveGame("_submit", false);

        string submitFilesDirectory = GetSubmitFilesDirectory(true);
        var tempdir = Directory.CreateDirectory(Path.Combine(submitFilesDirectory, submitZipFileName));
        File.Copy(ResourceSingleton<SaveGameManager>.Instance.GetSubmitScoreSavePath(), Path.Combine(tempdir.FullName, "game.colonistsgame"));

        List<string> submitFiles = new List<string>();
        foreach (string file in Directory.EnumerateFiles(tempdir.FullName, "*.*", SearchOption.AllDirectories))
        {
            submitFiles.Add(file);
        }

        ZipUtil.Zip(ReusableData.FormatString("{0}.zip", Path.Combine(submitFilesDirectory, submitZipFileName)), tempdir.FullName, submitFiles.ToArray());

        if (Directory.Exists(submitFilesDirectory))
        {
            Directory.Delete(submitFilesDirectory, true);
        }
    }

    /// <summary>
    /// Writes the "_submit" save, empties TempSubmit, copies that save to
    /// TempSubmit/submit/game.colonistsgame, zips the folder to TempSubmit/submit.zip and returns
    /// the zip's full path. Each call replaces the previous zip because the folder is cleared
    /// first.
    /// </summary>
    public string CreateSubmitFile()
    {
        ResourceSingleton<SaveGameManager>.Instance.WriteSaveGame("_submit", false);

        string submitFilesDirectory = GetSubmitFilesDirectory(true);
        var tempdir = Directory.CreateDirectory(Path.Combine(submitFilesDirectory, submitZipFileName));
        File.Copy(ResourceSingleton<SaveGameManager>.Instance.GetSubmitScoreSavePath(), Path.Combine(tempdir.FullName, "game.colonistsgame"));

        List<string> submitFiles = new List<string>();
        foreach (string file in Directory.EnumerateFiles(tempdir.FullName, "*.*", SearchOption.AllDirectories))
        {
            submitFiles.Add(file);
        }

        string submitFilePath = ReusableData.FormatString("{0}.zip", Path.Combine(submitFilesDirectory, submitZipFileName));
        ZipUtil.Zip(submitFilePath, tempdir.FullName, submitFiles.ToArray());
        return submitFilePath;
    }

    /// <summary>
    /// Passing true already deletes and recreates the folder, so the delete here leaves no
    /// TempSubmit folder behind.
    /// </summary>
    public void ClearSubmitFile()
    {
        string submitFilesDirectory = GetSubmitFilesDirectory(true);
        if (Directory.Exists(submitFilesDirectory))
        {
            Directory.Delete(submitFilesDirectory, true);
        }
    }

    /// <summary>
    /// Folder under Application.persistentDataPath, plus the base name used for both the staging
    /// subfolder and the .zip.
    /// </summary>
    string tempSubmitFolder = "TempSubmit";
    string submitZipFileName = "submit";

    /// <summary>
    /// Returns the full path, creating the folder if needed; with shouldClear the old folder and
    /// all its contents are deleted first, leaving an empty one.
    /// </summary>
    public string GetSubmitFilesDirectory(bool shouldClear = false)
    {
        string tempSubmitFilesDirPath = Path.GetFullPath(Path.Combine(Application.persistentDataPath, tempSubmitFolder));
        if (shouldClear && Directory.Exists(tempSubmitFilesDirPath))
        {
            Directory.Delete(tempSubmitFilesDirPath, true);
        }
        if (!Directory.Exists(tempSubmitFilesDirPath))
        {
            Directory.CreateDirectory(tempSubmitFilesDirPath);
        }
        return tempSubmitFilesDirPath;
    }

    /// <summary>
    /// Each byte becomes two lowercase hex digits, e.g. bytes 0x0A and 0xFF give "0aff".
    /// </summary>
    public string ByteToString(byte[] buff)
    {
        string sbinary = "";

        for (int i = 0; i < buff.Length; i++)
        {
            sbinary += buff[i].ToString("x2"); // hex format
        }
        return sbinary;
    }

    #region Request Events

    #region Wrapper Classes
        [System.Serializable]
        private class MyWrapper
        {
            public List<MyObject> array;
        }

        [System.Serializable]
        private class MyObject
        {
            public List<MyNestedObject> nestedObjects;
        }

        [System.Serializable]
        private class MyNestedObject
        {
            public string Created;
            public string ScenarioID;
            public string ScenarioName;
            public string PlayerID;
            public string PlayerName;
            public string Score;

        }
    #endregion

    /// <summary>
    /// mapId comes from the closure or, for queued requests, from the form field. No response
    /// reports "Server error", HTTP 200 is parsed as JSON, and any other status reports the code
    /// and message.
    /// </summary>
    void OnReturnSubmitRequest(string mapId, HTTPRequest retRequest, HTTPResponse retResponse, System.Action<ServerResponse> responseFunc)
    {
        Debug.Log("OnReturnSubmitRequest ---retResponse:" + retResponse);

        if (retResponse == null)
        {
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = false, message = "Server error"});
            }
            return;
        }

        if (retResponse.StatusCode == 200)
        {
            JSONWrapper responseJson = new JSONWrapper(retResponse.DataAsText);

            // Success false means the server refused the score, and its "message" text is passed
            // on; Updated means the score beat the stored best.
            bool submitted = responseJson.GetBool("Success", false);
            bool updated = responseJson.GetBool("Updated", false);
            if (submitted)
            {
                if (updated)
                {
                    // Updates the cached entry in place, or adds a new one holding only
                    // ScenarioID, Score, Rank and isNew.
                    bool found = false;
                    foreach(HighScoreEntry he in myScores)
                    {
                        if (he.ScenarioID == mapId)
                        {
                            he.Score = responseJson.GetString("Score", "0");
                            he.Rank = responseJson.GetInt("Rank", 0);
                            he.isNew = true;
                            found = true; // overwrite my score
                            break;
                        }
                    }
                    
                    if (!found)
                        myScores.Add(new HighScoreEntry{ScenarioID = mapId, Score = responseJson.GetString("Score", "0"), Rank = responseJson.GetInt("Rank", 0), isNew = true});

                    // Makes HasLatestScoresByScenario report stale, so the next check refetches
                    // the leaderboard with the new rank.
                    highScoreLastFetchDict[mapId] = -999999f; // fetch new high scores
                }
                
                // The whole JSON goes back to the caller so it can read fields such as Rank.
                if (responseFunc != null)
                {                   
                    responseFunc(new ServerResponse{isSuccess = true, message = "", json = responseJson});
                }
            }
            else
            {
                if (responseFunc != null)
                {
                    responseFunc(new ServerResponse{isSuccess = false, message = responseJson.GetString("message", "Unknown Error" + retResponse.DataAsText)});
                }
            }
        }
        else
        {
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = false, message = "HTTP error " + retResponse.StatusCode + ",msg:" + retResponse.Message});
            }
        }
    }

    /// <summary>
    /// On 200, replaces myScores with the parsed array and passes it to the user's frontier
    /// processing. Any exception in that block is logged with the raw body and rethrown, so
    /// responseFunc is not called.
    /// </summary>
    void OnReturnMyScoresRequest(HTTPRequest retRequest, HTTPResponse retResponse, System.Action<ServerResponse> responseFunc)
    {
        if (retResponse == null)
        {
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = false, message = "Server error"});
            }
            return;
        }

        if (retResponse.StatusCode == 200)
        {
            try{
                HighScoreEntry[] results = JsonHelper.getJsonArray<HighScoreEntry>(retResponse.DataAsText);
                myScores.Clear();
                foreach(HighScoreEntry he in results)
                {
                    myScores.Add(he);
                }
                ProjectRomeUser.me.ProcessLeaderboardFrontierScores(myScores);
            }
            catch (Exception)
            {
                Debug.LogErrorFormat("Couldn't parse: {0}", retResponse.DataAsText);
                throw;
            }
            
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = true, message = ""});
            }
        }
        else
        {
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = false, message = "HTTP error " + retResponse.StatusCode + ",msg:" + retResponse.Message});
            }
        }
    }

    /// <summary>
    /// Stores the array together with the current Time.time, which makes HasLatestScoresByScenario
    /// true for the next 300 seconds. On failure the old cache and timestamp stay as they were.
    /// </summary>
    void OnReturnHighScoresRequest(string mapId, HTTPRequest retRequest, HTTPResponse retResponse, System.Action<ServerResponse> responseFunc)
    {
        if (retResponse == null)
        {
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = false, message = "Server error"});
            }
            return;
        }

        if (retResponse.StatusCode == 200)
        {
            highScoreDict[mapId] = JsonHelper.getJsonArray<HighScoreEntry>(retResponse.DataAsText);
            highScoreLastFetchDict[mapId] = Time.time;
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = true, message = ""});
            }
        }
        else
        {
            if (responseFunc != null)
            {
                responseFunc(new ServerResponse{isSuccess = false, message = "HTTP error " + retResponse.StatusCode + ",msg:" + retResponse.Message});
            }
        }
    }
    #endregion
}

public class JsonHelper
{
    /// <summary>
    /// T needs public fields whose names match the JSON keys; the array returned is whatever
    /// JsonUtility produced for "array".
    /// </summary>
    public static T[] getJsonArray<T>(string json) where T : new()
    {
        // Wraps the results in our wrapper to get unity to read it, ie: {"array": [RESULTS]}
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}
