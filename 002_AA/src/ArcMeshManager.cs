using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws one curved arc per meshId between two points. Creating an arc again under the same id
/// replaces the previous one.
/// </summary>
public class ArcMeshManager : BaseMonoBehaviour
{
    public enum Type
    {
        Range,
        Target,
    }

    [Header("Mesh Material")]
    public Material rangeWatchtowerMaterial;
    public Material targetWatchtowerMaterial;

    [Header("Mesh Width")]
    public float meshWidth = 0.15f;

    [Header("Mesh Height")]
    public float heightFactor = 30;
    public float minHeight = 1.5f;
    public float maxHeight = 50;

    [Header("Mesh Resolution")]
    [Tooltip("The amount of vertexes used to generate the line, x2. Set as a float and rounded down to the nearest int.")]
    public float resolutionPerUnitDistance = 1.5f;
    [Tooltip("The minimum amount of vertexes used to generate the line, x2.")]
    public int minResolution = 20;
    [Tooltip("The maximum amount of vertexes used to generate the line, x2.")]
    public int maxResolution = 500;

    [Header("Tween Time")]
    public float tweenTime = 0.4f;

    [Header("Registered Meshes")]
    public Dictionary<int, ArcMesh> meshDict = new Dictionary<int, ArcMesh>();

    public Transform parabolaHolder;

    public void CreateParabolaMesh(Type type, int meshId, Vector3 startPos, Vector3 endPos)
    {

        // Calculate the amount of vertices as a factor of the distance
        int vertexCount = Mathf.Min(Mathf.Max(Mathf.CeilToInt(Vector3.SqrMagnitude(startPos - endPos) * resolutionPerUnitDistance), minResolution), maxResolution);

        // Calculate the height of the parabola
        float height = Mathf.Min(Mathf.Max(Vector3.SqrMagnitude(startPos - endPos) / heightFactor, minHeight), maxHeight);

        // Calculates the vertices position on the parabola
        Vector3[] points = new Vector3[vertexCount + 1];
        // Uses <= so there are vertexCount + 1 points, which includes both ends (progress 0 and
        // 1).
        for (int i = 0; i <= vertexCount; i++)
        {
            // The resolution and height above are scaled from the squared distance. For a distance
            // of 10: 100 × 1.5 = 150 vertices (clamped to 20..500), and height 100 / 30 ≈ 3.33
            // (clamped to 1.5..50).
            float progress = (float)i / vertexCount;
            points[i] = CalculateParabolaPoint(startPos, endPos, height, progress);
        }

        // Instantiate the arc
        ArcMesh _mesh = GetMeshObject(meshId, parabolaHolder, endPos);

        _mesh.MakeArcMesh(points, meshWidth, vertexCount, false, false);

        // Set arc material
        switch (type)
        {
            case Type.Range:
                _mesh.Material = rangeWatchtowerMaterial;
                break;
            case Type.Target:
                _mesh.Material = targetWatchtowerMaterial;
                break;
        }

        // Set the position of the mesh object
        _mesh.gameObject.SetActive(true);
        // The points are local to this transform and start at its origin, so the object must sit
        // at startPos.
        _mesh.transform.position = startPos;
        _mesh.transform.LookAt(endPos, Vector3.up);
        _mesh.transform.Rotate(0, -90, 0);

        // Make the mesh an unlit mesh
        _mesh.gameObject.layer = LayerMask.NameToLayer("Default");

        // Start tweening the transparency to max
        _mesh.StartCoroutine(_mesh.CoTweenColoursIn(tweenTime));
    }

    /// <summary>
    /// Only deactivates the arcs; they stay registered until the same id is created again.
    /// </summary>
    public void HideAllParabolaMeshes()
    {
        foreach (ArcMesh _mesh in meshDict.Values)
        {
            _mesh.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unknown ids are ignored.
    /// </summary>
    public void HideParabolaMesh(int meshId)
    {
        if (meshDict.ContainsKey(meshId))
        {
            meshDict[meshId].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns a local-space point. x runs from 0 to the start–end distance, and y is 0 at both
    /// ends and equals height at progress 0.5.
    /// </summary>
    private Vector3 CalculateParabolaPoint(Vector3 startPos, Vector3 endPos, float height, float progress)
    {
        // Calculate the progressive position on the line
        float magnitude = Vector3.Magnitude(endPos - startPos);
        Vector3 pos = new Vector3(progress * magnitude, 0, 0);

        // Calculate the height of the parabola
        float squaredProgress = progress * 2 - 1;
        // Example: progress 0.25 gives -0.5, so y = (1 - 0.25) × height = 0.75 × height.
        pos.y += (-squaredProgress * squaredProgress + 1) * height;

        return pos;
    }

    /// <summary>
    /// Keeps at most one live arc per meshId by destroying any arc already registered under it.
    /// Unity destroys the old GameObject at the end of the frame.
    /// </summary>
    public ArcMesh GetMeshObject(int meshId, Transform parentTransform, Vector3 targetPosition)
    {
        // If there's an existing arc mesh there destroy it now
        if (meshDict.ContainsKey(meshId))
        {
            Destroy(meshDict[meshId].gameObject);
            meshDict.Remove(meshId);
        }

        // Create its parent object
        GameObject _obj = new GameObject("Parabola_" + meshId);

        // Add arc script to the parent
        ArcMesh _arcMesh = _obj.AddComponent<ArcMesh>();

        // Set the arc parent
        _obj.transform.SetParent(parentTransform, false);

        // Store the new arc mesh
        meshDict.Add(meshId, _arcMesh);

        return _arcMesh;
    }
}
