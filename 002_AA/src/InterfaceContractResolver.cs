/*
 * Restricts Json.NET to the members of one fixed type given at construction, whatever the runtime
 * type of the object being handled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class InterfaceContractResolver : DefaultContractResolver
{
	readonly Type _InterfaceType;

	public InterfaceContractResolver(Type InterfaceType)
	{
		_InterfaceType = InterfaceType;
	}
	protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
	{
		return base.CreateProperties(_InterfaceType, memberSerialization);
	}
}
