/*
 * A Json.NET contract resolver that logs each object type and member it builds a contract for to
 * the Unity console. It also makes the items of dynamic and ISerializable contracts carry full
 * type names, so that subtypes come back as the same type when read.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class StructureContractResolver : DefaultContractResolver
{
	/// <summary>
	/// A shared instance. Json.NET caches contracts per resolver instance, so reusing this one
	/// means each type is resolved and logged only once.
	/// </summary>
	public static readonly StructureContractResolver Instance = new StructureContractResolver();

	protected override JsonObjectContract CreateObjectContract(System.Type objectType)
	{
		JsonObjectContract contract = base.CreateObjectContract(objectType);

		// Logging only. The contract from the base resolver is returned unchanged.
		Debug.LogFormat("objectType: {0}", objectType);

		return contract;
	}

	protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
	{
		Debug.LogFormat("member: {0}, memberSerialization: {1}", member, memberSerialization);

		return base.CreateProperty(member, memberSerialization);
	}

	protected override JsonDynamicContract CreateDynamicContract(System.Type objectType)
	{
		JsonDynamicContract contract = base.CreateDynamicContract(objectType);
		contract.ItemTypeNameHandling = TypeNameHandling.All; // Preserve original type for extesions of the defined type.

		return contract;
	}

	protected override JsonISerializableContract CreateISerializableContract(System.Type objectType)
	{
		JsonISerializableContract contract = base.CreateISerializableContract(objectType);
		contract.ItemTypeNameHandling = TypeNameHandling.All; // Preserve original type for extesions of the defined type.

		return contract;
	}
}
