using Newtonsoft.Json.Linq;

/// <summary>
/// Read access to the top-level values of a JSON object from a server reply. A value that is
/// missing, null or of another kind gives the default; text that is not a JSON object reads as an
/// empty object.
/// </summary>
public class JSONWrapper
{
	private readonly JObject json;

	public JSONWrapper(string text)
	{
		try
		{
			json = JObject.Parse(text);
		}
		catch (Newtonsoft.Json.JsonException)
		{
			json = new JObject();
		}
	}

	private T Get<T>(string key, T defaultValue)
	{
		JToken token = json[key];
		if (token == null || token.Type == JTokenType.Null)
		{
			return defaultValue;
		}
		try
		{
			return token.ToObject<T>();
		}
		catch (System.Exception)
		{
			return defaultValue;
		}
	}

	public bool GetBool(string key, bool defaultValue)
	{
		return Get(key, defaultValue);
	}

	public int GetInt(string key, int defaultValue)
	{
		return Get(key, defaultValue);
	}

	public string GetString(string key, string defaultValue)
	{
		return Get(key, defaultValue);
	}
}
