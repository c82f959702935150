/*
 * Draws a line from the pivot to the fish mouth with a VectorLine created on Awake and destroyed
 * on OnDestroy. Each frame, Update rebuilds it as a spline through those two world positions.
 */
using UnityEngine;

public class TestFishLineRender : SingletonMonoBehaviour<TestFishLineRender>
{
    public Material lineMat;
    public int segmentCount;
    public Transform fishMouth;
    public Transform fivot;

    [HideInInspector]
    public VectorLine vectorLine;

    protected override void Awake()
    {
        base.Awake();

        vectorLine = new VectorLine("Line", new Vector3[21], Color.white, lineMat, 0.5f, LineType.Continuous);
        vectorLine.layer = 1;
        SetLineWidth(1);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        VectorLine.Destroy(ref vectorLine);
    }

    void Update()
    {
        vectorLine.MakeSpline(new Vector3[] { fivot.position, fishMouth.position });
    }

    public void SetLineWidth(float value)
    {
        // Builds one width per segment, all equal to value, for segmentCount segments.
        int segment = segmentCount;

        float[] widths = new float[segment];

        for (int i = 0; i < segment; i++)
            widths[i] = value;

        vectorLine.SetWidths(widths);
    }
}
