/*
 * Pairs replacement resource definitions with resource ids to disable; both lists start empty.
 */
using System.Collections.Generic;

public class ResourcesOverrideInfo {
	public List<ResourceInfo> resources = new List<ResourceInfo>();
	public List<int> disabledResourceIds = new List<int>();
}
