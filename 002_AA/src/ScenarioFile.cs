/*
 * Holds where a scenario file is stored; ToString reports only type, filename and rootDirectory,
 * not timestamp or publishedFileId.
 */
using System;

public class ScenarioFile
{
    public ScenarioGame.Type type;
    public string filename = "";
    public DateTime timestamp;
    public string rootDirectory;
    public ulong publishedFileId;

    public override string ToString()
    {
        return "ScenarioFile - type:" + type.ToString() + ", filename:" + filename + ", rootDirectory:" + rootDirectory;
    }
}
