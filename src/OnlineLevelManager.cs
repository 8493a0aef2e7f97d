/*
 * Keeps one persistent instance that exchanges levels and play statistics with a level server over
 * HTTP. The first Awake fetches the toplist: daily levels are stored and also written to disk, and
 * top levels are only listed. Start uploads the queued ratings at most once per day. The upload
 * overloads turn stats or level files into JSON and POST them through Upload, then store any once
 * value the server returns in player data. Downloaded levels are saved as "name;id.bytes" under
 * persistentDataPath, and upload-by-ID finds files using that same naming.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;

/// <summary>
/// Holds one level as parsed from the server's JSON by JsonUtility, so the field names must match
/// the JSON keys. data holds the level bytes, which are base64-encoded unless the caller says
/// otherwise when saving.
/// </summary>
public class MapDataStruct
{
    public string _id = "";
    public string name;
    public string by = "Unknown";
    public string data = "";
    public int score;
    public int ttl;
}

public class OnlineLevelManager : MonoBehaviour
{

    /// <summary>
    /// Index 1 of the server setting is the upload port and index 2 the download port; map
    /// downloads append the level id to levelUrlRoot.
    /// </summary>
    string uploadURL = ServerUrl(1);
    string levelUrlRoot = ServerUrl(2) + "/map/";
    string toplistUrl = ServerUrl(2) + "/toplist";

    /// <summary>
    /// The env var LEVEL_SERVER, "host:uploadPort:downloadPort" (e.g. 127.0.0.1:3201:3200 for the
    /// stand-in in stubs/LevelServer), points the URLs at another server; unset, the fixed address.
    /// </summary>
    static string ServerUrl(int port)
    {
        // The value must split into at least three colon-separated parts, or server[port] throws.
        string[] server = (Environment.GetEnvironmentVariable("LEVEL_SERVER") ?? "203.0.113.10:3201:3200").Split(':');
        return "http://" + server[0] + ":" + server[port];
    }

    /// <summary>
    /// The list is filled by GetLevels and stays empty until the toplist request finishes.
    /// </summary>
    List<MapDataStruct> topLevels = new List<MapDataStruct>();
    public List<MapDataStruct> TopLevels
    {
        get
        {
            return topLevels;
        }
    }

    List<MapDataStruct> dailyBestLevels = new List<MapDataStruct>();
    public List<MapDataStruct> DailyBestLevels
    {
        get
        {
            return dailyBestLevels;
        }
    }

    static OnlineLevelManager instance;

    public static OnlineLevelManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The first instance survives scene loads and fetches the toplist. Later copies are destroyed
    /// immediately, so their Start never runs and they never upload stats.
    /// </summary>
    void Awake()
    {
        if(!instance)
        {
            instance = this;
            DontDestroyOnLoad(instance.gameObject);

            StartCoroutine(GetLevels());
        }        
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// GetLevels appends to topLevels and dailyBestLevels without clearing them.
    /// </summary>
    public void GetOnlineLevels()
    {
        StartCoroutine(GetLevels());
    }

    void Start()
    {
        UploadPlayedLevelsStat();
    }

    /// <summary>
    /// index refers to topLevels, so it is valid only after GetLevels has filled the list.
    /// </summary>
    public void DownloadTopLevel(int index)
    {
        DownloadOnlineLevel(topLevels[index]);
    }

    public void DownloadOnlineLevel(MapDataStruct level)
    {
        StartCoroutine(DownloadMap(level));
    }

    /// <summary>
    /// Sends queued ratings when at least 24 hours have passed since the last upload; with a stored
    /// timestamp of 0, the first call always sends.
    /// </summary>
    public void UploadPlayedLevelsStat()
    {
        TimeSpan elapsed = new TimeSpan(DateTime.Now.Ticks - Profile.Instance.GetPlayerData().lastUploadTimestamp);
        if (elapsed.Days >= 1)
        {
            // ratedLevels holds entries of the form "id,score,ttf" joined by '*'. For example,
            // "a1,3,40*b2,5,12" gives two entries.
            string[] levelStatsStr = Profile.Instance.GetPlayerData().ratedLevels.Split(new char[] { '*' });

            List<LevelStatData> levelStats = new List<LevelStatData>();

            foreach (var entry in levelStatsStr)
            {
                string[] fields = entry.Split(new char[] { ',' });
                // Entries without exactly three fields, such as the empty piece after a trailing
                // '*', are skipped; a non-numeric score or ttf makes Convert.ToInt32 throw.
                if (fields.Length == 3)
                {
                    LevelStatData levelStat = new LevelStatData();
                    levelStat._id = fields[0];
                    levelStat.score = Convert.ToInt32(fields[1]);
                    levelStat.ttf = Convert.ToInt32(fields[2]);

                    levelStats.Add(levelStat);
                }
            }

            // Entries are sent in id order, compared with string.CompareTo.
            levelStats.Sort((LevelStatData x, LevelStatData y) => { return x._id.CompareTo(y._id); });

            UploadPlayedLevelStat(levelStats.ToArray());
            // The timestamp and queue are reset as soon as the request starts, not when the server
            // confirms it.
            Profile.Instance.GetPlayerData().lastUploadTimestamp = DateTime.Now.Ticks;
            Profile.Instance.GetPlayerData().ratedLevels = "";
            Profile.Instance.Save();
        }
    }

    /// <summary>
    /// All three UploadPlayedLevelStat overloads send the same LevelStats shape, with the current
    /// once value plus the stats, and they share the same reply handling.
    /// </summary>
    public void UploadPlayedLevelStat(LevelStatData[] levelStats)
    {
        LevelStats ls = new LevelStats();
        ls.once = Profile.Instance.GetPlayerData().once;

        ls.stats = new List<LevelStatData>();
        for (int i = 0; i < levelStats.Length; i++)
        {
            ls.stats.Add(levelStats[i]);
        }

        StartCoroutine(Upload(JsonUtility.ToJson(ls),
            delegate (bool success, string data)
            {
                if (success)
                {
                    // The reply's once field is the new once value, wherever it stands, e.g.
                    // {"message":"thank you","once":"abc"} gives abc.
                    string onceData = JsonUtility.FromJson<LevelMessage>(data).once;
                    // When the reply carries no once value, the stored one is kept.
                    if (onceData != null)
                    {
                        Profile.Instance.GetPlayerData().once = onceData;
                        Profile.Instance.Save();
                    }        
                }
            })
        );
    }

    /// <summary>
    /// Parallel arrays: scores and ttfs are read at the same index as levelIds, so they must be at
    /// least as long as it.
    /// </summary>
    public void UploadPlayedLevelStat(string[] levelIds, int[] scores, int[] ttfs)
    {
        LevelStats ls = new LevelStats();
        ls.once = Profile.Instance.GetPlayerData().once;

        ls.stats = new List<LevelStatData>();
        for (int i = 0; i < levelIds.Length; i++)
        {
            LevelStatData levelStat = new LevelStatData();
            levelStat._id = levelIds[i];
            levelStat.score = scores[i];
            levelStat.ttf = ttfs[i];

            ls.stats.Add(levelStat);
        }

        StartCoroutine(Upload(JsonUtility.ToJson(ls),
            delegate (bool success, string data)
            {
                if (success)
                {

                    string onceData = JsonUtility.FromJson<LevelMessage>(data).once;
                    if (onceData != null)
                    {
                        Profile.Instance.GetPlayerData().once = onceData;
                        Profile.Instance.Save();
                    }
                }
            })
        );
    }

    /// <summary>
    /// Sends a single stat entry.
    /// </summary>
    public void UploadPlayedLevelStat(string levelId, int score, int ttf)
    {
        LevelStats ls = new LevelStats();
        ls.once = Profile.Instance.GetPlayerData().once;

        ls.stats = new List<LevelStatData>();
        LevelStatData levelStat = new LevelStatData();
        levelStat._id = levelId;
        levelStat.score = score;
        levelStat.ttf = ttf;

        ls.stats.Add(levelStat);

        StartCoroutine(Upload(JsonUtility.ToJson(ls),
            delegate (bool success, string data)
            {
                if (success)
                {
                    string onceData = JsonUtility.FromJson<LevelMessage>(data).once;
                    if (onceData != null)
                    {
                        Profile.Instance.GetPlayerData().once = onceData;
                        Profile.Instance.Save();
                    }
                }
            })
        );
    }

    /// <summary>
    /// For each id, the first file in persistentDataPath ending in id + ".bytes" is sent
    /// base64-encoded under the player's nickname. Ids with no matching file are skipped, but the
    /// request is still posted, even with an empty storemap.
    /// </summary>
    public void UploadLevelDataByID(string[] levelsID)
    {
        char nameIDSplitter = ';';

        string mapDir = "";
        mapDir = Application.persistentDataPath + "/";

        LevelDescription levelDesc = new LevelDescription();
        levelDesc.storemap = new List<LevelData>();

        foreach (var id in levelsID)
        {
            DirectoryInfo info = new DirectoryInfo(mapDir);
            // The pattern matches any file ending in the id, so a file named "Castle;abc.bytes" is
            // found for id "abc".
            FileInfo[] fileInfo = info.GetFiles("*" + id + ".bytes");

            if (fileInfo != null && fileInfo.Length > 0)
            {
                // The level name is the text before ';', and the path is rebuilt from it. For
                // example, "Castle;abc.bytes" gives the name "Castle" and reads "Castle;abc.bytes"
                // again.
                string name = fileInfo[0].Name.Split(nameIDSplitter)[0];

                // once is set only when at least one file was found.
                levelDesc.once = Profile.Instance.GetPlayerData().once;
                levelDesc.storemap.Add(
                    new LevelData
                    {
                        _id = id,
                        name = name,
                        data = Convert.ToBase64String(File.ReadAllBytes(mapDir + name + nameIDSplitter + id + ".bytes")),
                        by = Profile.Instance.GetPlayerData().NickName
                    }
                );
            }
        };

        StartCoroutine(Upload(JsonUtility.ToJson(levelDesc),
            delegate (bool success, string data)
            {
                if (success)
                {
                    LevelMessage message = JsonUtility.FromJson<LevelMessage>(data);
                    // lastUpload is recorded only when the reply's message contains "thank you".
                    if (message.message.Contains("thank you"))
                    {
                        lastUpload = new TimeSpan(DateTime.Now.Ticks);
                    }
                }
            })
        );
    }

    TimeSpan lastUpload;
    /// <summary>
    /// hash is the id sent to the server, while id only picks the local file. An empty id reads
    /// "name.bytes", with mapDir already ending in '/', so the path has a doubled slash; otherwise
    /// it reads "name;id.bytes".
    /// </summary>
    public void UploadLevelDataByNames(string levelName, string id, string hash)
    {
        char nameIDSplitter = ';';

        string mapDir = "";
        mapDir = Application.persistentDataPath + "/";

            LevelDescription levelDesc = new LevelDescription();
            levelDesc.storemap = new List<LevelData>();                      

            levelDesc.once = Profile.Instance.GetPlayerData().once;

            // The file is read before any request is made, so a missing file throws here and
            // nothing is uploaded.
            levelDesc.storemap.Add(
                new LevelData
                {
                    _id = hash,
                    name = levelName,
                    data = Convert.ToBase64String(
                                    File.ReadAllBytes(
                                        id == "" ? mapDir + "/" + levelName + ".bytes" : mapDir + levelName + nameIDSplitter + id + ".bytes"
                                        )
                                    ),
                    by = Profile.Instance.GetPlayerData().NickName
                }
            );            

        StartCoroutine(Upload(JsonUtility.ToJson(levelDesc),
            delegate (bool success, string data)
            {
                Debug.Log("====>>UploadLevel 1");
                if (success)
                {
                    Debug.Log("====>>UploadLevel 2");
                    // Here lastUpload is recorded for any successful reply, whatever its message
                    // says.
                    lastUpload = new TimeSpan(DateTime.Now.Ticks);
                }
            })
        );
    }

    /// <summary>
    /// Writes the level to "name;_id.bytes" under persistentDataPath and records per-id flags. Any
    /// failure is swallowed and leaves the prefs unset.
    /// </summary>
    public void SaveOnlineLevelToLocal(MapDataStruct level, bool base64LevelData = true)
    {
        string mapDir = "";

        mapDir = Application.persistentDataPath + "/";

        // Both name and _id come from server data and go straight into the path.
        string fileName = mapDir + level.name + ";" + level._id + ".bytes";

        try
        {
            // If the name or id resolve outside the folder, for example by containing "../",
            // nothing is written and no prefs are set.
            if (!IsInsideFolder(mapDir, fileName))
            {
                return;
            }

            // Server data is base64 by default. Otherwise each character is turned into bytes
            // using code page 28591.
            if (base64LevelData)
            {
                File.WriteAllBytes(fileName, Convert.FromBase64String(level.data));
            }
            else
            {
                File.WriteAllBytes(fileName, Encoding.GetEncoding(28591).GetBytes(level.data));
            }

            // The prefs are written only after the file write succeeds, under the keys
            // id_downloaded, id_name and id_by.
            Protection.ProtectedPlayerPrefs.SetBool(level._id + "_downloaded", true);
            Protection.ProtectedPlayerPrefs.SetString(level._id + "_name", level.name);
            Protection.ProtectedPlayerPrefs.SetString(level._id + "_by", level.by);

        }
        catch
        {

        }
    }

    /// <summary>
    /// Compares fully resolved paths. The base always gets one trailing separator, so "/x/app" does
    /// not accept "/x/app2/f"; an empty folder means the current directory. The comparison is
    /// ordinal, so it is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// POSTs the text as raw UTF-8 to the upload URL. The callback gets (false, error) on a network
    /// or HTTP error and (true, body) otherwise, and it runs before the log line.
    /// </summary>
    IEnumerator Upload(string data, Action<bool, string> response)
    {
        UnityWebRequest www = new UnityWebRequest(uploadURL);
        www.method = "POST";
        www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));
        www.downloadHandler = new DownloadHandlerBuffer();
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            response(false, www.error);
            Debug.Log("====>>UploadLevel error:" + www.error + "," + uploadURL);
        }
        else
        {
            response(true, www.downloadHandler.text);
            Debug.Log("====>>UploadLevel success:" + www.downloadHandler.text);
        }
    }

    /// <summary>
    /// On success the passed level is replaced by the parsed reply and saved as base64; request
    /// errors are ignored without any report.
    /// </summary>
    IEnumerator DownloadMap(MapDataStruct level)
    {
        UnityWebRequest www = UnityWebRequest.Get(levelUrlRoot + level._id);
        yield return www.SendWebRequest();

        if (!(www.isNetworkError || www.isHttpError))
        {
            level = JsonUtility.FromJson<MapDataStruct>(www.downloadHandler.text);

            SaveOnlineLevelToLocal(level);
        }
    }

    public void DownloadLevel(string levelID, Action<bool, string> response = null)
    {
        StartCoroutine(DownloadMap(levelID, response));
    }

    /// <summary>
    /// The "Blocker Popup" stays open for the whole request and is closed on every path through the
    /// method.
    /// </summary>
    IEnumerator DownloadMap(string levelID, Action<bool, string> response = null)
    {
        // The placeholder uses the id as both id and name until the reply replaces it.
        ALLETOR.GuiManager.GuiPanelManager.Instance.OpenPopup("Blocker Popup");
        MapDataStruct level = new MapDataStruct();
        level._id = levelID;
        level.name = levelID;

        UnityWebRequest www = UnityWebRequest.Get(levelUrlRoot + level._id);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            if (response != null)
            {
                response(false, www.error);
            }
            ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Blocker Popup");
            Debug.Log("====>>getDataFromReader error:" + www.error + "," + www.url);
        }
        else
        {
            try
            {
                Debug.Log("====>>getDataFromReader success:" + www.downloadHandler.text);
                level = JsonUtility.FromJson<MapDataStruct>(www.downloadHandler.text);

                // The requested id overrides any id in the reply, so the saved file and prefs
                // always use levelID.
                level._id = levelID;

                if (response != null)
                {
                    // The callback runs inside the try, so an exception it throws also leads to a
                    // second call with false, and the level is not saved.
                    response(true, www.downloadHandler.text);
                }
                ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Blocker Popup");
            }
            catch 
            {
                // A reply that fails to parse reports false with the raw body and skips the save.
                ALLETOR.GuiManager.GuiPanelManager.Instance.ClosePopup("Blocker Popup");
                if (response != null)
                {
                    response(false, www.downloadHandler.text);
                }
                yield break;
            }

            // Reached only when the body parsed as a level.
            SaveOnlineLevelToLocal(level);
        }
    }

    /// <summary>
    /// Reads the toplist with the InvictusMoreGames JSON parser. Each node under "daily3" is
    /// parsed, listed and saved to disk; nodes under "maptop" are only listed. A failed request
    /// leaves both lists unchanged.
    /// </summary>
    IEnumerator GetLevels()
    {
        UnityWebRequest www = UnityWebRequest.Get(toplistUrl);

        yield return www.SendWebRequest();

        if (!(www.isNetworkError || www.isHttpError))
        {
            InvictusMoreGames.JSONNode data = InvictusMoreGames.JSON.Parse(www.downloadHandler.text);

            foreach (var node in data["daily3"].Children)
            {
                var level = JsonUtility.FromJson<MapDataStruct>(node.ToString());
                dailyBestLevels.Add(level);

                SaveOnlineLevelToLocal(level);
            }         

            foreach (var node in data["maptop"].Children)
            {
                topLevels.Add(JsonUtility.FromJson<MapDataStruct>(node.ToString()));            
            }
        }  
    }

    /// <summary>
    /// Stores the score only in ProtectedPlayerPrefs under "levelId_score"; ratedLevels is not
    /// changed.
    /// </summary>
    public void RateLevel(string levelId, int score=0)
    {
        Protection.ProtectedPlayerPrefs.SetInt(levelId + "_score", score);
    }
}
