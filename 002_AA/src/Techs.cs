/*
 * Keeps the global tech list that each tech's OnInit adds to. It also holds a lazily filtered
 * cache of the available techs and exports that cache as JSON.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

public class Techs {

	public static List<TechInfo> techs = new List<TechInfo> ();

	public static List<TechInfo> availableTechs;

	public static List<TechInfo> Get()
	{
		if (availableTechs == null) {
			availableTechs = techs.FindAll (delegate (TechInfo _techInfo) {
				return _techInfo.isAvailable;
			});
		}
		return techs;
	}

	public static void Export(string filename = "")
	{
		// Auto type names let subclasses such as TradePortsTechInfo keep their concrete type in
		// the JSON.
		JsonSerializerSettings jss = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto
		};
		var json = JsonConvert.SerializeObject(new TechsOverrideInfo()
			{
				techs = availableTechs
			}, Formatting.Indented, jss);
		using (StreamWriter outputFile = File.CreateText(filename))
		{
			outputFile.Write(json);
			outputFile.Close();
		}
	}
}
