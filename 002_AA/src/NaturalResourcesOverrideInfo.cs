/*
 * Pairs replacement natural resource definitions with the integer ids of resources to disable.
 */
using System.Collections.Generic;

public class NaturalResourcesOverrideInfo {
    public List<NaturalResourceInfo> naturalResources = new List<NaturalResourceInfo>();
    public List<int> disabledNaturalResourceIds = new List<int>();
}
