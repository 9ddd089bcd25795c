using UnityEngine;

/// <summary>
/// Holds one level's progress; new instances start locked with no score.
/// </summary>
public class LevelData
{
	public int World = 1;
	public int Level = 1;
	public bool Locked = true;
	public int BestScore = 0;
	public int Stars = 0;
	
	public LevelData()
	{
	}
}
