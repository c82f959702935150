using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds the current stage, world, contest, tutorial type and energy values shared across the game.
/// Setting castingEnergy notifies onCastingEnergy.
/// </summary>
public class StageManager : Singleton<StageManager>
{
	private uint _currentStageNumber;
	private int _currentWorld;
	
	public uint currentStageNumber{ get{ return _currentStageNumber;} 
		set{ 
			_currentStageNumber = value; 
			
			// Integer division rounds the stage down to its hundred, so stage 315 gives world 300.
			_currentWorld = (int)(value / 100) * 100;
		}}
	
	public int currentWorld{get{ return _currentWorld; }}
	

	public int contestIdx { get; set; }
	
	public string GetAreaName(int areanum)
	{
		return Localization.Get(string.Concat("area",areanum));
	}
	
	private byte _castingEnergy;
	public byte castingEnergy {
		get { return _castingEnergy; }
		set {
			_castingEnergy = value;
			
			// Notifies the listener, when one is set, after the new value is stored.
			if (onCastingEnergy == null)
				return;

			onCastingEnergy (_castingEnergy);
		}
	}

	public Action<byte> onCastingEnergy;

	public TutorialType tutorialType { get; set; }
	
	public byte tournamentEnergy { get; set; }

    public bool inGuildMapSelect { get; set; }
    public byte guildCastingCount { get; set; }

	public BossBattleInfo currentBossInfo { get; set; }
}
