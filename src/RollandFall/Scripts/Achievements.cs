/*
 * Tracks goal progress. LoadAchievements reads the goal list from the saved XML string or falls
 * back to six built-in goals. RegisterEvent counts one event against the matching goals passed to
 * it and raises AchievementUnlocked when a goal reaches its target. SaveAchievements writes the
 * whole list back, so progress is only stored once it is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum AchievementType {GameCount, DeathCount, CollectAtoms, CollectSpecialAtoms}

[Serializable]
public class Achievement
{
	public string Message;
	public AchievementType type;
	public int target;
	public int progress;
	public int reward;
	public bool unlocked;
}

public class AchievementEventArg : EventArgs
{
	public Achievement Data;
}

public class AchievementsManager
{
	public List<Achievement> achievements;
	public event EventHandler<AchievementEventArg> AchievementUnlocked;

	public void LoadAchievements(){
		// The fallback applies when nothing is stored, because StrToObject returns null for an
		// empty string; a stored empty list is kept as it is.
		this.achievements = SaveUtils.StrToObject<List<Achievement>>(PlayerPrefs.GetString("_Achievements")) ?? new List<Achievement>{
			new Achievement{Message = "Play a game", type = AchievementType.GameCount, target = 1, reward = 10},
			new Achievement{Message = "Collect 10 atoms", type = AchievementType.CollectAtoms, target = 10, reward = 20},
			new Achievement{Message = "Die 3 times", type = AchievementType.DeathCount, target = 3, reward = 20},
			new Achievement{Message = "Collect 3 special atoms", type = AchievementType.CollectSpecialAtoms, target = 3, reward = 30},
			new Achievement{Message = "Play 10 games", type = AchievementType.GameCount, target = 10, reward = 50},
			new Achievement{Message = "Collect 100 atoms", type = AchievementType.CollectAtoms, target = 100, reward = 100}
		};
	}

	public void SaveAchievements(){
		PlayerPrefs.SetString("_Achievements", SaveUtils.ObjectToStr(this.achievements));
	}

	public void RegisterEvent(AchievementType type, Achievement[] active){
		foreach(Achievement achievement in active){
			// Unlocked goals are skipped, so progress stops at the target and each goal raises the
			// event only once.
			if(achievement.type != type || achievement.unlocked){
				continue;
			}
			achievement.progress++;
			// For example, "Die 3 times" unlocks on its third DeathCount event, when progress
			// reaches 3.
			if(achievement.progress >= achievement.target){
				achievement.unlocked = true;
				if(AchievementUnlocked != null){
					AchievementUnlocked(this, new AchievementEventArg{Data = achievement});
				}
			}
		}
	}
}
