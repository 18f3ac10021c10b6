/*
 * Makes an entity data component from its saved byte type id. Each component class announces its
 * type id in its constructor; ids without a class of their own (the many Building_Storage_* and
 * Building_Production_* kinds) use the class of the nearest shorter id ("Building_Storage_Incoming"
 * -> Building_Storage -> BuildingStorageData) with the requested id set.
 */
using System;
using System.Collections.Generic;

public static class SerialiseFactory
{
    static Dictionary<EntityDataComponent.TypeID, Type> classByTypeId;

    public static T Create<T>(byte byteTypeId) where T : EntityDataComponent
    {
        EntityDataComponent.TypeID typeId = (EntityDataComponent.TypeID)byteTypeId;
        Type componentClass = FindClass(typeId);
        if (componentClass == null)
            throw new ArgumentException("No data component class for type id " + typeId);
        T component = (T)Activator.CreateInstance(componentClass);
        component.typeId = typeId;
        return component;
    }

    public static bool HasClass(byte byteTypeId)
    {
        return FindClass((EntityDataComponent.TypeID)byteTypeId) != null;
    }

    static Type FindClass(EntityDataComponent.TypeID typeId)
    {
        if (classByTypeId == null)
        {
            classByTypeId = new Dictionary<EntityDataComponent.TypeID, Type>();
            foreach (Type t in typeof(EntityDataComponent).Assembly.GetTypes())
            {
                if (t.IsAbstract || !typeof(EntityDataComponent).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                EntityDataComponent.TypeID id = ((EntityDataComponent)Activator.CreateInstance(t)).typeId;
                // When classes share an id, the base (shortest name) makes it.
                if (!classByTypeId.TryGetValue(id, out Type existing) || t.Name.Length < existing.Name.Length)
                    classByTypeId[id] = t;
            }
        }
        string name = typeId.ToString();
        while (true)
        {
            if (Enum.TryParse(name, out EntityDataComponent.TypeID candidate) && classByTypeId.TryGetValue(candidate, out Type found))
                return found;
            int cut = name.LastIndexOf('_');
            if (cut <= 0)
                return null;
            name = name.Substring(0, cut);
        }
    }
}
