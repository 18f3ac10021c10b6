using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Text forms of collections for logs and ToString: one entry per line, or inline in brackets;
/// layers print as their coordinates and entities as their uids.
/// </summary>
public static class ListPrintExt
{
    public static string PrintList<T>(this IEnumerable<T> list)
    {
        if (list == null)
        {
            return "null";
        }
        return string.Join("\n", list);
    }

    public static string PrintInlineList<T>(this IEnumerable<T> list)
    {
        return "[" + string.Join(", ", list) + "]";
    }

    public static string PrintCoordList(this IEnumerable<FloorTileLayer> layers)
    {
        return layers.Select(layer => layer.coord).PrintInlineList();
    }

    public static string PrintInlineCoordList(this IEnumerable<FloorTileLayer> layers)
    {
        return layers.PrintCoordList();
    }

    public static string PrintInlineUIdList<T>(this IEnumerable<T> entities) where T : Entity
    {
        return entities.Select(entity => entity.uid).PrintInlineList();
    }
}
