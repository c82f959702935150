/*
 * Stores per-fish scale settings as a list inside a ScriptableObject asset and looks them up by
 * fish id. A missing id gives null from GetScale but a neutral 1 from GetFinalJumpScale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FishScaler
{
	public uint fid;
	public JumpCase jumpcase;
	public FinalJumpCase finalJumpCase;
	public float scale;
	public float finalJumpScale;
	public float uiscale;
	public int uiXIndex;
}

public class FishScale : ScriptableObject
{
	public List<FishScaler> scales;

    public static readonly float[] uix = {-1.65f,-1.32f,-1.37f,-1.13f,-0.55f,-0.7f,-0.61f,-0.42f,-0.47f,0};

	public FishScaler GetScale(uint fid)
	{
		// List.Find scans the list in order and returns the first entry whose fid matches.
		FishScaler scaler = scales.Find(v => v.fid == fid);
		return scaler;
	}

	public float GetFinalJumpScale(uint fid)
	{
		FishScaler scaler = scales.Find(v => v.fid == fid);
		if(scaler == null)
			return 1f;
		
		return scaler.finalJumpScale;
	}
}
