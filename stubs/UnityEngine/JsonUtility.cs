// Stand-in for UnityEngine.JsonUtility: hands on to Newtonsoft.Json, reading the fields Unity serializes.
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFieldsResolver() };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        // Unity's serializer sees instance fields that are public or [SerializeField], never properties.
        class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo field in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Unlike Unity, which skips readonly fields and fields of custom classes not
                    // marked [Serializable], this filter keeps both, and CreateProperty then lets
                    // readonly ones be written.
                    if (!field.IsDefined(typeof(System.NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        members.Add(field);
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
