// Stand-in for iTween: PointOnPath, a Catmull-Rom curve through the points.
using UnityEngine;

public class iTween
{
    /// <summary>The point at fraction percent (0..1) along the curve, end points repeated as controls.</summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path.Length == 1) return path[0];
        int sections = path.Length - 1;
        float p = Mathf.Clamp01(percent) * sections;
        int i = Mathf.Clamp((int)p, 0, sections - 1);
        float u = p - i;
        Vector3 a = path[i == 0 ? 0 : i - 1], b = path[i], c = path[i + 1], d = path[i + 2 > sections ? sections : i + 2];
        return 0.5f * ((2f * b) + (c - a) * u + (2f * a - 5f * b + 4f * c - d) * (u * u) + (3f * b - a - 3f * c + d) * (u * u * u));
    }
}
