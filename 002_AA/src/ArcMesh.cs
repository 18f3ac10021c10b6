using System.Collections;
using UnityEngine;

/// <summary>
/// A flat ribbon mesh along a line of points (an arc between two places), made at run time on its
/// own object, with its own copy of the material so it can fade in alone.
/// </summary>
public class ArcMesh : MonoBehaviour
{
    MeshFilter meshFilter;
    MeshRenderer meshRenderer;
    Material material;

    public Material Material
    {
        get { return material; }
        set
        {
            material = value != null ? new Material(value) : null;
            EnsureComponents();
            meshRenderer.sharedMaterial = material;
        }
    }

    void EnsureComponents()
    {
        if (meshFilter == null)
            meshFilter = gameObject.AddComponent<MeshFilter>();
        if (meshRenderer == null)
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// Two vertices per point, width apart across the line (local z); the first vertexCount + 1
    /// points are used. isDoubleSided adds the back faces; isFlipped turns the faces over.
    /// </summary>
    public void MakeArcMesh(Vector3[] points, float width, int vertexCount, bool isDoubleSided, bool isFlipped)
    {
        EnsureComponents();
        int pointCount = Mathf.Min(vertexCount + 1, points.Length);
        Vector3[] vertices = new Vector3[pointCount * 2];
        Vector2[] uv = new Vector2[pointCount * 2];
        Vector3 halfWidth = new Vector3(0f, 0f, width * 0.5f);
        for (int i = 0; i < pointCount; i++)
        {
            float u = pointCount > 1 ? (float)i / (pointCount - 1) : 0f;
            vertices[i * 2] = points[i] - halfWidth;
            vertices[i * 2 + 1] = points[i] + halfWidth;
            uv[i * 2] = new Vector2(u, 0f);
            uv[i * 2 + 1] = new Vector2(u, 1f);
        }

        int quadCount = Mathf.Max(pointCount - 1, 0);
        int[] triangles = new int[quadCount * 6 * (isDoubleSided ? 2 : 1)];
        int t = 0;
        for (int side = 0; side < (isDoubleSided ? 2 : 1); side++)
        {
            bool reverse = isFlipped != (side == 1);
            for (int i = 0; i < quadCount; i++)
            {
                int a = i * 2, b = a + 1, c = a + 2, d = a + 3;
                if (!reverse)
                {
                    triangles[t++] = a; triangles[t++] = b; triangles[t++] = c;
                    triangles[t++] = c; triangles[t++] = b; triangles[t++] = d;
                }
                else
                {
                    triangles[t++] = a; triangles[t++] = c; triangles[t++] = b;
                    triangles[t++] = c; triangles[t++] = d; triangles[t++] = b;
                }
            }
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        meshFilter.mesh = mesh;
    }

    /// <summary>
    /// Fades the material's alpha from 0 to its set value over the given seconds.
    /// </summary>
    public IEnumerator CoTweenColoursIn(float time)
    {
        if (material == null)
            yield break;
        Color target = material.color;
        float elapsed = 0f;
        while (elapsed < time)
        {
            Color colour = target;
            colour.a = target.a * (elapsed / time);
            material.color = colour;
            yield return null;
            elapsed += Time.deltaTime;
        }
        material.color = target;
    }
}
