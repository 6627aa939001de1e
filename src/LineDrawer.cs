/*
 * Draws the swipe path as a smooth curve through the given points plus the pointer position, then
 * fades it out. DrawLine rebuilds the whole curve on every call. FadeLine lerps the line's alpha
 * to zero and then clears its positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineDrawer : MonoBehaviour {

    public LineRenderer lr;

    List<Vector3> CurvePoints = new List<Vector3>();
    List<Vector3> Draw_points = new List<Vector3>();

    // Use this for initialization
    void Start () {
        Renderer r = GetComponent<Renderer>();
        // Sorting order 2 keeps the line drawn above renderers with lower orders.
        r.sortingOrder = 2;
    }

    public void DrawLine(ref Vector3[] points, Vector3 pointerPoint)
    {
        lr.startColor = OverallScript.self.line_colors[4];
        lr.endColor = OverallScript.self.line_colors[4];

        CurvePoints.Clear();
        CurvePoints.AddRange(points);
        // The pointer point is pinned to z = -1 whatever z it comes in with.
        CurvePoints.Add(new Vector3(pointerPoint.x, pointerPoint.y, -1));

        // The pointer point is always added, so this returns only when points is empty.
        if (CurvePoints.Count < 2)
            return;

        Draw_points.Clear();
        // Samples about 100 points along the path; the float step gathers rounding, so the exact
        // count may vary by one.
        for (float i = 0; i < 1; i += 0.01f)
        {
            Draw_points.Add(iTween.PointOnPath(CurvePoints.ToArray(), i));
        }
        lr.numPositions = Draw_points.Count;
        for (int j = 0; j < Draw_points.Count; j++)
        {
            lr.SetPosition(j, Draw_points[j]);
        }
    }
    public void FadeLine(Color color)
    {
        // Stopping earlier fades lets the new fade start from full alpha instead of two fades
        // fighting over the colour.
        StopAllCoroutines();
        StartCoroutine(Proc_Fade(color));
    }

    IEnumerator Proc_Fade(Color color)
    {
        Color StartColor = color;
        Color EndColor = color;
        EndColor.a = 0;

        float p = 0;
        // p runs 0, 0.1, … up to about 1.0, so the fade takes about 11 frames and ends at alpha 0.
        while(p < 1.1)
        {
            lr.startColor = Color.Lerp(StartColor, EndColor, p);
            lr.endColor = Color.Lerp(StartColor, EndColor, p);
            yield return null;
            p += 0.1f;
        }
        // Clearing the positions removes the line entirely once it is transparent.
        lr.numPositions = 0;
    }
}
