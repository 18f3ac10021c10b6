/*
 * Holds structure definitions and ids of disabled structures, both starting as empty lists.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class StructuresOverrideInfo
{
	public List<StructureInfo> structures = new List<StructureInfo>();

	public List<int> disabledStructureIds = new List<int>();
}
