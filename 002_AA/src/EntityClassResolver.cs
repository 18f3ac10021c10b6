/*
 * Finds the classes that go with an entity type id, by name, the way the game's classes are named:
 * the entity class is the longest subclass of the requested class whose name appears in the type
 * id's name (FIR_TREE_STUMP -> TreeStump, LUMBERJACK -> LumberjackUnit, HEADQUARTERS ->
 * Headquarters), and the render class is named after the type id (Boat_Yard -> BoatyardRender,
 * UTILITY -> UtilityUnitRender, Clipper -> ClipperBoatRender), else after the entity class or its
 * nearest base with a render.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class EntityClassResolver
{
    static readonly Dictionary<(Type, byte), Type> classCache = new Dictionary<(Type, byte), Type>();
    static readonly Dictionary<Type, List<Type>> subclassCache = new Dictionary<Type, List<Type>>();
    static Dictionary<string, Type> typesByName;
    static readonly Dictionary<string, string> classNamesById = new Dictionary<string, string> { { "ColonyShip", "Headquarters" } };
    /// <summary>
    /// Ids whose render is named otherwise: the colony ship's worker stands on its deck, the builder's
    /// render reads "UnitBuilder".
    /// </summary>
    static readonly Dictionary<string, string> renderNamesById = new Dictionary<string, string> { { "ColonyShip", "Headquarters" }, { "ColonyShipWorker", "HeadquartersUtilityUnit" }, { "Builder", "UnitBuilder" } };
    static Dictionary<string, Type> rendersByName;

    public static Type Resolve(Type baseClass, byte byteTypeId)
    {
        if (classCache.TryGetValue((baseClass, byteTypeId), out Type found))
            return found;

        found = baseClass.IsAbstract ? null : baseClass;
        Type byInfo = ResolveByInfo(baseClass, byteTypeId);
        if (byInfo != null)
        {
            classCache[(baseClass, byteTypeId)] = byInfo;
            return byInfo;
        }
        string idName = GetIdName(baseClass, byteTypeId);
        // Ids whose class is named otherwise: the colony ship is the headquarters (HeadquartersInfo).
        if (idName != null && classNamesById.TryGetValue(idName, out string className))
            idName = className;
        if (idName != null)
        {
            string withSuffix = idName + baseClass.Name;
            int bestLength = -1;
            foreach (Type candidate in GetSubclasses(baseClass))
            {
                string name = candidate.Name;
                // The base itself stays the default: "CypressTreeFlora" names Flora too, but Tree is meant.
                if (candidate != baseClass && name.Length > bestLength && (idName.Contains(name) || withSuffix.Contains(name)))
                {
                    found = candidate;
                    bestLength = name.Length;
                }
            }
        }
        // Vehicles without a class of their own (clipper, lugger) are the base's transport kind.
        if (found == baseClass && FindType("Transport" + baseClass.Name) is Type transport && baseClass.IsAssignableFrom(transport))
            found = transport;
        if (found == null)
            throw new ArgumentException("No entity class for " + baseClass.Name + " type id " + byteTypeId);
        classCache[(baseClass, byteTypeId)] = found;
        return found;
    }

    /// <summary>
    /// The info class, or its nearest base, named after an entity class ("PierInfo" -> Pier).
    /// </summary>
    static Type ResolveByInfo(Type baseClass, byte byteTypeId)
    {
        if (Game.instance == null || Game.instance.codex == null)
            return null;
        EntityInfo info = Game.instance.codex.GetEntityInfo(EntityInfo.GetEntityType(baseClass), byteTypeId);
        for (Type t = info?.GetType(); t != null && t != typeof(EntityInfo); t = t.BaseType)
        {
            string stem = t.Name.EndsWith("Info") ? t.Name.Substring(0, t.Name.Length - 4) : t.Name;
            Type entityClass = FindType(stem);
            if (entityClass != null && !entityClass.IsAbstract && baseClass.IsAssignableFrom(entityClass) && entityClass != baseClass)
                return entityClass;
            // Else the shortest subclass named after it (TrainPlatformInfo -> TrainPlatformLayer).
            Type prefixed = null;
            foreach (Type candidate in stem == baseClass.Name ? new List<Type>() : GetSubclasses(baseClass))
            {
                if (candidate != baseClass && candidate.Name.StartsWith(stem) && (prefixed == null || candidate.Name.Length < prefixed.Name.Length))
                    prefixed = candidate;
            }
            if (prefixed != null)
                return prefixed;
        }
        return null;
    }

    /// <summary>
    /// The render named after the type id, alone or with the entity class or one of its bases
    /// (Clipper + Boat); else the entity class or its nearest base with a render.
    /// </summary>
    public static Type ResolveRender(Entity entity)
    {
        string idName = GetIdName(entity.GetType(), entity.byteTypeId);
        if (idName != null)
        {
            if (renderNamesById.TryGetValue(idName, out string renderName))
                idName = renderName;
            if (FindRender(idName) is Type idRender)
                return idRender;
            for (Type t = entity.GetType(); t != typeof(Entity); t = t.BaseType)
            {
                if (FindRender(idName + t.Name) is Type kindRender)
                    return kindRender;
            }
        }
        for (Type t = entity.GetType(); t != null && t != typeof(object); t = t.BaseType)
        {
            if (FindRender(t.Name) is Type render)
                return render;
        }
        return null;
    }

    /// <summary>
    /// The entity render named stem + "Render", in any letter case (Boat_Yard reads "BoatYard").
    /// </summary>
    static Type FindRender(string stem)
    {
        if (rendersByName == null)
        {
            rendersByName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (Type t in typeof(EntityRender).Assembly.GetTypes())
            {
                if (t.Namespace == null && !t.IsNested && !t.IsAbstract && typeof(EntityRender).IsAssignableFrom(t))
                    rendersByName[t.Name] = t;
            }
        }
        rendersByName.TryGetValue(stem + "Render", out Type found);
        return found;
    }

    /// <summary>
    /// The type id's enum name in PascalCase, read through a probe instance's typeId field.
    /// </summary>
    static string GetIdName(Type baseClass, byte byteTypeId)
    {
        FieldInfo typeIdField = baseClass.GetField("typeId", BindingFlags.Public | BindingFlags.Instance);
        if (typeIdField == null || !typeIdField.FieldType.IsEnum)
            return null;
        object id = Enum.ToObject(typeIdField.FieldType, byteTypeId);
        string[] parts = id.ToString().Split('_');
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (string part in parts)
        {
            if (part.Length == 0)
                continue;
            sb.Append(char.ToUpperInvariant(part[0]));
            sb.Append(part.Substring(1).ToLowerInvariant());
        }
        return sb.ToString();
    }

    static List<Type> GetSubclasses(Type baseClass)
    {
        if (!subclassCache.TryGetValue(baseClass, out List<Type> list))
        {
            list = new List<Type>();
            foreach (Type t in baseClass.Assembly.GetTypes())
            {
                if (!t.IsAbstract && baseClass.IsAssignableFrom(t))
                    list.Add(t);
            }
            subclassCache[baseClass] = list;
        }
        return list;
    }

    static Type FindType(string name)
    {
        if (typesByName == null)
        {
            typesByName = new Dictionary<string, Type>();
            foreach (Type t in typeof(Entity).Assembly.GetTypes())
            {
                if (t.Namespace == null && !t.IsNested)
                    typesByName[t.Name] = t;
            }
        }
        typesByName.TryGetValue(name, out Type found);
        return found;
    }
}
