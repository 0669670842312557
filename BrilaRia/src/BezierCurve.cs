/*
 * Evaluates the Bezier curve of Points by repeated linear interpolation (de Casteljau) on a clone,
 * so Points stay unchanged; percentages at or below 0, or at or above 1, return the end points.
 */
using UnityEngine;

public class BezierCurve
{
    public Vector3[] Points;

    public BezierCurve(Vector3[] points)
    {
        Points = points;
    }

    public Vector3 GetPositionAlong(float percentage)
    {
        if (percentage <= 0)
            return Points[0];

        if (percentage >= 1)
            return Points[Points.Length - 1];

        var lSampleArray = (Vector3[])Points.Clone();

        for (int k = Points.Length - 1; k > 0; k--)
        {
            for (int i = 0; i < k; i++)
            {
                lSampleArray[i] += percentage * (lSampleArray[i + 1] - lSampleArray[i]);
            }
        }

        return lSampleArray[0];
    }


}
