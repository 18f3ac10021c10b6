using Newtonsoft.Json;

/// <summary>
/// What a published mod tells the Workshop besides its title and description: the mod's version
/// and the game bundle it was made with, carried as a JSON string in the item's metadata.
/// </summary>
public class ModWorkshopMetaData
{
    public string version = "";
    public int gameBundleVersion;

    public string EncodeToStr()
    {
        return JsonConvert.SerializeObject(this);
    }

    public void DecodeFromStr(string data)
    {
        JsonConvert.PopulateObject(data, this);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("ModWorkshopMetaData - version: {0}, gameBundleVersion: {1}", version, gameBundleVersion);
    }
}
