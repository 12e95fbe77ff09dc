/*
 * Collects the object's direct child transforms and draws a LineRenderer through their world
 * positions in hierarchy order, which gives straight segments rather than a curve. The two point
 * helpers evaluate the linear and quadratic Bézier formulas for a parameter t.
 */
using System.Linq;
using UnityEngine;

public class Bezier : MonoBehaviour
{
    private LineRenderer lineRenderer;
    public Transform[] points;
    private int numPoints = 5;
    private Vector3[] _positions = new Vector3[50];

    public void Init()
    {
        // GetComponentsInChildren also returns this object's own transform and deeper descendants,
        // so the parent check keeps only the direct children.
        points = GetComponentsInChildren<Transform>().Where(x => x.parent == this.transform).ToArray();
        lineRenderer = this.GetComponent<LineRenderer>();
        DrawLinearCurve();
    }

    private void Update()
    {
    }

    private void DrawLinearCurve()
    {
        var positions = points.Select(x => x.position).ToArray();
        for (int i = 0; i < points.Length - 1; i++)
        {
            
        }

        lineRenderer.positionCount = positions.Length; // This tells how many points there is to be drawn on the line.
        lineRenderer.SetPositions(positions);
    }

    private void DrawQuadraticCurve()
    {
        for (int i = 1; i < numPoints + 1; i++)
        {
            float t = i / (float)numPoints;
        }

        lineRenderer.SetPositions(_positions);
    }

    /// <summary>
    /// The Vector3 result converts implicitly to Vector2 on return, so its z value is dropped.
    /// </summary>
    private Vector2 CalculateLinearBezierPoint(float t, Vector3 p0, Vector3 p1)
    {
        return p0 + t * (p1 - p0);
    }

    Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        // Example: t = 0.5 gives weights 0.25, 0.5 and 0.25 for p0, p1 and p2, and the three
        // weights always sum to 1.
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;

        Vector3 p = uu * p0;
        p += 2 * u * t * p1;
        p += tt * p2;

        return p;
    }
}
