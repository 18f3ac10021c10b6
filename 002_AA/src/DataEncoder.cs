using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Writes values into a byte buffer and reads them back. Every call takes the offset to write at
/// (or read from) and returns the offset just past its bytes, so calls chain:
/// offset = DataEncoder.Encode(x, buffer, offset). Reading must follow the order of writing.
/// Layout, per declared type (little-endian, as the machine stores it):
/// - numbers, bools, chars, enums and other plain structs (Vector3, Color, ...): their raw bytes;
/// - string: int byte count (-1 for null), then UTF-8;
/// - arrays, lists, sets, queues: int count (-1 for null), then each element; dictionaries: count,
///   then key and value per entry;
/// - ISerialisable structs: their Serialise bytes; ISerialisable classes: bool present, then
///   Serialise;
/// - IExtSerialisable classes: bool present, byteTypeId, the class name, then Serialise, so reading
///   builds that class and sets byteTypeId before its Deserialise runs.
/// - a Texture2D: bool present, then its PNG bytes;
/// - an entity, through the Encode*Entit* methods: its uid (-1 for none), and a tile layer (alone or
///   in a collection) as its FloorTileLayerRef, so the Decode*Entit* and DecodeFloorTileLayer
///   methods, or Decode into FloorTileLayerRef collections, read those forms back.
/// </summary>
public static class DataEncoder
{
    delegate int Writer<T>(T value, byte[] buffer, int offset);

    delegate int Reader<T>(out T value, byte[] buffer, int offset);

    #region Entry points

    public static int Encode<T>(T value, byte[] buffer, int offset)
    {
        return Codec<T>.write(value, buffer, offset);
    }

    public static int Decode<T>(out T value, byte[] buffer, int offset)
    {
        return Codec<T>.read(out value, buffer, offset);
    }

    public static int Encode<T>(HashSet<T> value, byte[] buffer, int offset)
    {
        return Codec<HashSet<T>>.write(value, buffer, offset);
    }

    public static int Decode<T>(out HashSet<T> value, byte[] buffer, int offset)
    {
        return Codec<HashSet<T>>.read(out value, buffer, offset);
    }

    public static int Encode<T>(Dictionary<ItemID, T> value, byte[] buffer, int offset)
    {
        return Codec<Dictionary<ItemID, T>>.write(value, buffer, offset);
    }

    public static int Decode<T>(out Dictionary<ItemID, T> value, byte[] buffer, int offset)
    {
        return Codec<Dictionary<ItemID, T>>.read(out value, buffer, offset);
    }

    /// <summary>
    /// Writes the first length bytes of source, in the same form as a byte array.
    /// </summary>
    public static int Encode(byte[] source, byte[] buffer, int offset, int length)
    {
        offset = Encode(length, buffer, offset);
        Buffer.BlockCopy(source, 0, buffer, offset, length);
        return offset + length;
    }

    /// <summary>
    /// Reads a byte array into target, replacing target only when it is missing or too small.
    /// </summary>
    public static int DecodeBytes(ref byte[] target, byte[] buffer, int offset)
    {
        offset = Decode(out int length, buffer, offset);
        if (length < 0)
        {
            return offset;
        }
        if (target == null || target.Length < length)
        {
            target = new byte[length];
        }
        Buffer.BlockCopy(buffer, offset, target, 0, length);
        return offset + length;
    }

    public static int DecodeByte(out int value, byte[] buffer, int offset)
    {
        value = buffer[offset];
        return offset + 1;
    }

    public static int EncodeNullable<T>(T value, byte[] buffer, int offset)
    {
        return Codec<T>.write(value, buffer, offset);
    }

    public static int DecodeNullable<T>(out T value, byte[] buffer, int offset)
    {
        return Codec<T>.read(out value, buffer, offset);
    }

    public static int EncodeNullable<T>(HashSet<T> value, byte[] buffer, int offset)
    {
        return Codec<HashSet<T>>.write(value, buffer, offset);
    }

    public static int DecodeNullable<T>(out HashSet<T> value, byte[] buffer, int offset)
    {
        return Codec<HashSet<T>>.read(out value, buffer, offset);
    }

    public static int EncodeObj<T>(T value, byte[] buffer, int offset) where T : ISerialisable
    {
        return Codec<T>.write(value, buffer, offset);
    }

    public static int DecodeObj<T>(out T value, byte[] buffer, int offset) where T : ISerialisable
    {
        return Codec<T>.read(out value, buffer, offset);
    }

    public static int EncodeList<T>(List<T> list, byte[] buffer, int offset)
    {
        return Codec<List<T>>.write(list, buffer, offset);
    }

    public static int DecodeList<T>(out List<T> list, byte[] buffer, int offset)
    {
        return Codec<List<T>>.read(out list, buffer, offset);
    }

    public static int EncodeNullableList<T>(List<T> list, byte[] buffer, int offset)
    {
        return Codec<List<T>>.write(list, buffer, offset);
    }

    public static int DecodeNullableList<T>(out List<T> list, byte[] buffer, int offset)
    {
        return Codec<List<T>>.read(out list, buffer, offset);
    }

    public static int EncodeExtList<T>(List<T> list, byte[] buffer, int offset) where T : IExtSerialisable
    {
        return Codec<List<T>>.write(list, buffer, offset);
    }

    public static int DecodeExtList<T>(out List<T> list, byte[] buffer, int offset) where T : IExtSerialisable
    {
        return Codec<List<T>>.read(out list, buffer, offset);
    }

    /// <summary>
    /// Reads flora lists for old bundles and the 1164 custom scenario case. This build writes every
    /// flora list with EncodeExtList, so they all share that layout.
    /// </summary>
    public static int DecodeExtListFlora<T>(out List<T> list, byte[] buffer, int offset) where T : IExtSerialisable
    {
        return DecodeExtList(out list, buffer, offset);
    }

    public static int EncodeIntIntDict(Dictionary<int, int> dict, byte[] buffer, int offset)
    {
        return Codec<Dictionary<int, int>>.write(dict, buffer, offset);
    }

    public static int DecodeIntIntDict(out Dictionary<int, int> dict, byte[] buffer, int offset)
    {
        return Codec<Dictionary<int, int>>.read(out dict, buffer, offset);
    }

    /// <summary>
    /// A direction as its rotation index, in one byte.
    /// </summary>
    public static int EncodeRotation(FloorIntVector2 rotation, byte[] buffer, int offset)
    {
        buffer[offset] = (byte)rotation.ToRotationInt();
        return offset + 1;
    }

    public static int DecodeRotation(out FloorIntVector2 rotation, byte[] buffer, int offset)
    {
        rotation = FloorIntVector2.CreateFromRotationInt(buffer[offset]);
        return offset + 1;
    }

    /// <summary>
    /// Reads an entity uid, -1 for none; the caller looks the entity up once all are loaded.
    /// </summary>
    public static int DecodeEntity(out int uid, byte[] buffer, int offset)
    {
        return Decode(out uid, buffer, offset);
    }

    /// <summary>
    /// Reads a collection of entity uids (int[], List, HashSet or Queue of int).
    /// </summary>
    public static int DecodeEntities<T>(out T uids, byte[] buffer, int offset)
    {
        return Codec<T>.read(out uids, buffer, offset);
    }

    /// <summary>
    /// Reads an entity-to-int dictionary as uid to int.
    /// </summary>
    public static int DecodeEntityIntDict(out Dictionary<int, int> dict, byte[] buffer, int offset)
    {
        return Codec<Dictionary<int, int>>.read(out dict, buffer, offset);
    }

    /// <summary>
    /// Reads a layer-to-entity dictionary as layer reference to uid.
    /// </summary>
    public static int DecodeEntityDict(out Dictionary<FloorTileLayerRef, int> dict, byte[] buffer, int offset)
    {
        return Codec<Dictionary<FloorTileLayerRef, int>>.read(out dict, buffer, offset);
    }

    /// <summary>
    /// Reads a tile layer as its reference; null when no layer was written.
    /// </summary>
    public static int DecodeFloorTileLayer(out FloorTileLayerRef layerRef, byte[] buffer, int offset)
    {
        return Codec<FloorTileLayerRef>.read(out layerRef, buffer, offset);
    }

    /// <summary>
    /// Writes an entity as its uid, -1 for none; DecodeEntity reads it back.
    /// </summary>
    public static int EncodeEntity<T>(T entity, byte[] buffer, int offset) where T : Entity
    {
        return WritePlain(entity != null ? entity.uid : -1, buffer, offset);
    }

    /// <summary>
    /// Writes a list, set or queue of entities as a count (-1 for null) and their uids, the layout
    /// DecodeEntities reads into a collection of int.
    /// </summary>
    public static int EncodeEntities<T>(IReadOnlyCollection<T> entities, byte[] buffer, int offset) where T : Entity
    {
        offset = WritePlain(entities != null ? entities.Count : -1, buffer, offset);
        if (entities != null)
        {
            foreach (T entity in entities)
            {
                offset = EncodeEntity(entity, buffer, offset);
            }
        }
        return offset;
    }

    /// <summary>
    /// Writes a layer-to-entity dictionary as layer reference to uid (see DecodeEntityDict).
    /// </summary>
    public static int EncodeEntityDict<T>(Dictionary<FloorTileLayer, T> dict, byte[] buffer, int offset) where T : Entity
    {
        offset = WritePlain(dict != null ? dict.Count : -1, buffer, offset);
        if (dict != null)
        {
            foreach (KeyValuePair<FloorTileLayer, T> pair in dict)
            {
                offset = EncodeFloorTileLayer(pair.Key, buffer, offset);
                offset = EncodeEntity(pair.Value, buffer, offset);
            }
        }
        return offset;
    }

    /// <summary>
    /// Writes an entity-to-int dictionary as uid to int (see DecodeEntityIntDict).
    /// </summary>
    public static int EncodeEntityIntDict<T>(Dictionary<T, int> dict, byte[] buffer, int offset) where T : Entity
    {
        offset = WritePlain(dict != null ? dict.Count : -1, buffer, offset);
        if (dict != null)
        {
            foreach (KeyValuePair<T, int> pair in dict)
            {
                offset = EncodeEntity(pair.Key, buffer, offset);
                offset = WritePlain(pair.Value, buffer, offset);
            }
        }
        return offset;
    }

    /// <summary>
    /// Writes a tile layer as its reference (null for none); DecodeFloorTileLayer reads it back.
    /// Layers inside lists, sets and dictionaries are written the same way.
    /// </summary>
    public static int EncodeFloorTileLayer(FloorTileLayer layer, byte[] buffer, int offset)
    {
        return WriteLayer(layer, buffer, offset);
    }

    #endregion

    #region Codecs

    /// <summary>
    /// The writer and reader for one declared type, chosen once from what the type is.
    /// </summary>
    static class Codec<T>
    {
        public static readonly Writer<T> write;
        public static readonly Reader<T> read;

        static Codec()
        {
            Type t = typeof(T);
            string name;
            Type[] args = Type.EmptyTypes;
            if (t == typeof(string))
            {
                name = nameof(WriteString);
            }
            else if (t.IsArray && t.GetArrayRank() == 1)
            {
                args = new[] { t.GetElementType() };
                name = IsPlain(args[0]) ? nameof(WritePlainArray) : nameof(WriteArray);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                args = t.GetGenericArguments();
                name = nameof(WriteList);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>))
            {
                args = t.GetGenericArguments();
                name = nameof(WriteHashSet);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Queue<>))
            {
                args = t.GetGenericArguments();
                name = nameof(WriteQueue);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                args = t.GetGenericArguments();
                name = nameof(WriteDictionary);
            }
            else if (t == typeof(FloorTileLayer))
            {
                name = nameof(WriteLayer);
            }
            else if (t == typeof(UnityEngine.Texture2D))
            {
                name = nameof(WriteTexture);
            }
            else if (typeof(IExtSerialisable).IsAssignableFrom(t) && !t.IsValueType)
            {
                args = new[] { t };
                name = nameof(WriteExt);
            }
            else if (typeof(ISerialisable).IsAssignableFrom(t))
            {
                args = new[] { t };
                name = t.IsValueType ? nameof(WriteStruct) : nameof(WriteObject);
            }
            else if (IsPlain(t))
            {
                args = new[] { t };
                name = nameof(WritePlain);
            }
            else
            {
                throw new NotSupportedException("DataEncoder cannot encode " + t);
            }
            write = (Writer<T>)Method(name, args).CreateDelegate(typeof(Writer<T>));
            read = (Reader<T>)Method("Read" + name.Substring(5), args).CreateDelegate(typeof(Reader<T>));
        }

        static MethodInfo Method(string name, Type[] args)
        {
            MethodInfo method = typeof(DataEncoder).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            return args.Length > 0 ? method.MakeGenericMethod(args) : method;
        }
    }

    static bool IsPlain(Type t)
    {
        return t.IsValueType && !typeof(ISerialisable).IsAssignableFrom(t)
            && !(bool)typeof(RuntimeHelpers).GetMethod(nameof(RuntimeHelpers.IsReferenceOrContainsReferences)).MakeGenericMethod(t).Invoke(null, null);
    }

    static int WritePlain<T>(T value, byte[] buffer, int offset) where T : struct
    {
        MemoryMarshal.Write(buffer.AsSpan(offset), in value);
        return offset + Unsafe.SizeOf<T>();
    }

    static int ReadPlain<T>(out T value, byte[] buffer, int offset) where T : struct
    {
        value = MemoryMarshal.Read<T>(buffer.AsSpan(offset));
        return offset + Unsafe.SizeOf<T>();
    }

    static int WriteString(string value, byte[] buffer, int offset)
    {
        if (value == null)
        {
            return WritePlain(-1, buffer, offset);
        }
        int length = Encoding.UTF8.GetBytes(value, 0, value.Length, buffer, offset + 4);
        WritePlain(length, buffer, offset);
        return offset + 4 + length;
    }

    static int ReadString(out string value, byte[] buffer, int offset)
    {
        offset = ReadPlain(out int length, buffer, offset);
        if (length < 0)
        {
            value = null;
            return offset;
        }
        value = Encoding.UTF8.GetString(buffer, offset, length);
        return offset + length;
    }

    static int WriteStruct<T>(T value, byte[] buffer, int offset) where T : struct, ISerialisable
    {
        return value.Serialise(buffer, offset);
    }

    static int ReadStruct<T>(out T value, byte[] buffer, int offset) where T : struct, ISerialisable
    {
        value = new T();
        return value.Deserialise(buffer, offset);
    }

    static int WriteObject<T>(T value, byte[] buffer, int offset) where T : class, ISerialisable
    {
        offset = WritePlain(value != null, buffer, offset);
        return value != null ? value.Serialise(buffer, offset) : offset;
    }

    static int ReadObject<T>(out T value, byte[] buffer, int offset) where T : class, ISerialisable
    {
        offset = ReadPlain(out bool isPresent, buffer, offset);
        value = isPresent ? (T)Activator.CreateInstance(typeof(T), true) : null;
        return isPresent ? value.Deserialise(buffer, offset) : offset;
    }

    static int WriteLayer(FloorTileLayer layer, byte[] buffer, int offset)
    {
        return WriteObject(layer?.GetRef(), buffer, offset);
    }

    /// <summary>
    /// Reads a layer reference and looks the layer up in the current game's floor.
    /// </summary>
    static int ReadLayer(out FloorTileLayer layer, byte[] buffer, int offset)
    {
        offset = ReadObject(out FloorTileLayerRef layerRef, buffer, offset);
        layer = layerRef?.GetLayer();
        return offset;
    }

    /// <summary>
    /// A texture as bool present, then its PNG bytes as a byte array.
    /// </summary>
    static int WriteTexture(UnityEngine.Texture2D texture, byte[] buffer, int offset)
    {
        offset = WritePlain(texture != null, buffer, offset);
        return texture != null ? WritePlainArray(texture.EncodeToPNG(), buffer, offset) : offset;
    }

    static int ReadTexture(out UnityEngine.Texture2D texture, byte[] buffer, int offset)
    {
        offset = ReadPlain(out bool isPresent, buffer, offset);
        texture = null;
        if (isPresent)
        {
            offset = ReadPlainArray(out byte[] png, buffer, offset);
            texture = new UnityEngine.Texture2D(2, 2);
            texture.LoadImage(png);
        }
        return offset;
    }

    static readonly Dictionary<string, Type> extTypes = new Dictionary<string, Type>();

    static int WriteExt<T>(T value, byte[] buffer, int offset) where T : class, IExtSerialisable
    {
        offset = WritePlain(value != null, buffer, offset);
        if (value == null)
        {
            return offset;
        }
        offset = WritePlain(value.byteTypeId, buffer, offset);
        offset = WriteString(value.GetType().FullName, buffer, offset);
        return value.Serialise(buffer, offset);
    }

    static int ReadExt<T>(out T value, byte[] buffer, int offset) where T : class, IExtSerialisable
    {
        offset = ReadPlain(out bool isPresent, buffer, offset);
        if (!isPresent)
        {
            value = null;
            return offset;
        }
        offset = ReadPlain(out byte byteTypeId, buffer, offset);
        offset = ReadString(out string typeName, buffer, offset);
        Type type;
        lock (extTypes)
        {
            if (!extTypes.TryGetValue(typeName, out type))
            {
                type = typeof(T).Assembly.GetType(typeName) ?? Type.GetType(typeName, true);
                extTypes[typeName] = type;
            }
        }
        value = (T)Activator.CreateInstance(type, true);
        value.byteTypeId = byteTypeId;
        return value.Deserialise(buffer, offset);
    }

    static int WritePlainArray<T>(T[] array, byte[] buffer, int offset) where T : struct
    {
        offset = WritePlain(array != null ? array.Length : -1, buffer, offset);
        if (array == null)
        {
            return offset;
        }
        Span<byte> bytes = MemoryMarshal.AsBytes(array.AsSpan());
        bytes.CopyTo(buffer.AsSpan(offset));
        return offset + bytes.Length;
    }

    static int ReadPlainArray<T>(out T[] array, byte[] buffer, int offset) where T : struct
    {
        offset = ReadPlain(out int count, buffer, offset);
        if (count < 0)
        {
            array = null;
            return offset;
        }
        array = new T[count];
        Span<byte> bytes = MemoryMarshal.AsBytes(array.AsSpan());
        buffer.AsSpan(offset, bytes.Length).CopyTo(bytes);
        return offset + bytes.Length;
    }

    static int WriteArray<T>(T[] array, byte[] buffer, int offset)
    {
        return WriteItems(array, array?.Length ?? -1, buffer, offset);
    }

    static int ReadArray<T>(out T[] array, byte[] buffer, int offset)
    {
        offset = ReadPlain(out int count, buffer, offset);
        array = count < 0 ? null : new T[count];
        for (int i = 0; i < count; i++)
        {
            offset = Codec<T>.read(out array[i], buffer, offset);
        }
        return offset;
    }

    static int WriteList<T>(List<T> list, byte[] buffer, int offset)
    {
        return WriteItems(list, list?.Count ?? -1, buffer, offset);
    }

    static int ReadList<T>(out List<T> list, byte[] buffer, int offset)
    {
        offset = ReadPlain(out int count, buffer, offset);
        list = count < 0 ? null : new List<T>(count);
        for (int i = 0; i < count; i++)
        {
            offset = Codec<T>.read(out T item, buffer, offset);
            list.Add(item);
        }
        return offset;
    }

    static int WriteHashSet<T>(HashSet<T> set, byte[] buffer, int offset)
    {
        return WriteItems(set, set?.Count ?? -1, buffer, offset);
    }

    static int ReadHashSet<T>(out HashSet<T> set, byte[] buffer, int offset)
    {
        offset = ReadPlain(out int count, buffer, offset);
        set = count < 0 ? null : new HashSet<T>();
        for (int i = 0; i < count; i++)
        {
            offset = Codec<T>.read(out T item, buffer, offset);
            set.Add(item);
        }
        return offset;
    }

    static int WriteQueue<T>(Queue<T> queue, byte[] buffer, int offset)
    {
        return WriteItems(queue, queue?.Count ?? -1, buffer, offset);
    }

    static int ReadQueue<T>(out Queue<T> queue, byte[] buffer, int offset)
    {
        offset = ReadPlain(out int count, buffer, offset);
        queue = count < 0 ? null : new Queue<T>(count);
        for (int i = 0; i < count; i++)
        {
            offset = Codec<T>.read(out T item, buffer, offset);
            queue.Enqueue(item);
        }
        return offset;
    }

    static int WriteItems<T>(IEnumerable<T> items, int count, byte[] buffer, int offset)
    {
        offset = WritePlain(count, buffer, offset);
        if (items != null)
        {
            foreach (T item in items)
            {
                offset = Codec<T>.write(item, buffer, offset);
            }
        }
        return offset;
    }

    static int WriteDictionary<TKey, TValue>(Dictionary<TKey, TValue> dict, byte[] buffer, int offset)
    {
        offset = WritePlain(dict != null ? dict.Count : -1, buffer, offset);
        if (dict != null)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dict)
            {
                offset = Codec<TKey>.write(pair.Key, buffer, offset);
                offset = Codec<TValue>.write(pair.Value, buffer, offset);
            }
        }
        return offset;
    }

    static int ReadDictionary<TKey, TValue>(out Dictionary<TKey, TValue> dict, byte[] buffer, int offset)
    {
        offset = ReadPlain(out int count, buffer, offset);
        dict = count < 0 ? null : new Dictionary<TKey, TValue>(count);
        for (int i = 0; i < count; i++)
        {
            offset = Codec<TKey>.read(out TKey key, buffer, offset);
            offset = Codec<TValue>.read(out TValue value, buffer, offset);
            dict[key] = value;
        }
        return offset;
    }

    #endregion
}
