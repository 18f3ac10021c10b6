// Stand-in for Newtonsoft.Json.Schema.Generation's JSchemaGenerator (the real package is AGPL, not used): builds a schema from a type's Json.NET contract by reflection.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Newtonsoft.Json.Schema.Generation
{
    public class JSchemaGenerator
    {
        public IContractResolver ContractResolver { get; set; } = new DefaultContractResolver();

        /// <summary>As Json.NET Schema: properties are required but may be null unless they say otherwise.</summary>
        public Required DefaultRequired { get; set; } = Required.AllowNull;

        readonly Dictionary<(Type, bool), JSchema> generated = new Dictionary<(Type, bool), JSchema>();

        public JSchema Generate(Type type)
        {
            generated.Clear();
            return Generate(type, DefaultRequired);
        }

        JSchema Generate(Type type, Required required)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            bool nullable = underlying != null || (!type.IsValueType && (required == Required.Default || required == Required.AllowNull));
            type = underlying ?? type;
            if (generated.TryGetValue((type, nullable), out JSchema existing)) return existing;

            JSchema schema = new JSchema();
            generated[(type, nullable)] = schema;
            JsonContract contract = ContractResolver.ResolveContract(type);
            JSchemaType? kind = null;
            switch (contract)
            {
                case JsonObjectContract obj:
                    kind = JSchemaType.Object;
                    schema.Title = type.Name;
                    // Data-annotation attributes such as Range, StringLength or Description add
                    // nothing to the schema here, while the real generator turns them into schema
                    // keywords.
                    foreach (JsonProperty property in obj.Properties)
                    {
                        if (property.Ignored || !property.Readable) continue;
                        Required propRequired = property.IsRequiredSpecified ? property.Required : DefaultRequired;
                        schema.Properties[property.PropertyName] = Generate(property.PropertyType, propRequired);
                        if (propRequired == Required.Always || propRequired == Required.AllowNull) schema.Required.Add(property.PropertyName);
                    }
                    break;
                case JsonDictionaryContract dict:
                    kind = JSchemaType.Object;
                    schema.AdditionalProperties = Generate(dict.DictionaryValueType ?? typeof(object), DefaultRequired);
                    break;
                case JsonArrayContract array:
                    kind = JSchemaType.Array;
                    schema.Items.Add(Generate(array.CollectionItemType ?? typeof(object), DefaultRequired));
                    break;
                case JsonPrimitiveContract _:
                    // Also types written as strings (JsonStringContract).
                    kind = PrimitiveType(type, schema);
                    break;
            }
            // Any other contract (object, JToken, dynamic) accepts any value: no type is written.
            if (kind.HasValue) schema.Type = nullable ? kind.Value | JSchemaType.Null : kind.Value;
            return schema;
        }

        static JSchemaType PrimitiveType(Type type, JSchema schema)
        {
            if (type.IsEnum)
            {
                foreach (object value in Enum.GetValues(type)) schema.Enum.Add(new JValue(Convert.ToInt64(value)));
                return JSchemaType.Integer;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return JSchemaType.Boolean;
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                    return JSchemaType.Integer;
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return JSchemaType.Number;
                case TypeCode.DateTime: schema.Format = "date-time"; return JSchemaType.String;
            }
            if (type == typeof(Uri)) schema.Format = "uri";
            return JSchemaType.String;
        }
    }
}
