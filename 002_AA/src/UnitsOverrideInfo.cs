/*
 * Carries replacement unit definitions plus disabled unit IDs as plain ints; both lists start
 * empty.
 */
using System.Collections.Generic;

public class UnitsOverrideInfo
{
    public List<UnitInfo> units = new List<UnitInfo>();
    public List<int> disabledUnitIds = new List<int>();
}
