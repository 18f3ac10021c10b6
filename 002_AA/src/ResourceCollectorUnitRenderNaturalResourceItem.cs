/*
 * Tags a child object with the natural resource type it depicts.
 */
using UnityEngine;

public class ResourceCollectorUnitRenderNaturalResourceItem : MonoBehaviour {
    public NaturalResourceID naturalResourceTypeId;
}
