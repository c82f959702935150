/*
 * Stores an item's index and ID as obscured values and exposes them as plain read-only numbers.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class EncEquipment
{

    protected ObscuredLong idx;

    public bool isNew{ get; set;}

    public long Index { get { return idx; } }

	protected ObscuredUInt id;
    public uint ID { get { return id; } }
    
}
