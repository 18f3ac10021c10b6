/*
 * Global flora list that the OnInit methods fill; Get returns that same list.
 */
using UnityEngine;

using System.Collections.Generic;

public class Floras
{
    public static List<FloraInfo> floras = new List<FloraInfo>();

    public static List<FloraInfo> Get()
    {
        return floras;
    }
}
