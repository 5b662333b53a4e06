/*
 * Holds the game's shared state as static fields, so values survive scene loads: GameManager sets
 * mission, time and ammo, while other behaviours read pauseFlag and update kills and score.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace GlobalInfo
{
	public static class MainGameInfo
	{
		public static bool soundFlag=true;
		public static bool musicFlag=true;
		public static float health = 100.0f;
		
		public static bool enemyReachedTarget;
		public static bool pauseFlag;
		public static float scr_horSpeed;
		public static float scr_verSpeed;
		public static float gameTime;
		public static int gameScore;
		public static int killedNumber;
		public static int currentMission;
		public static int currentBulletCount;
		public static int maxLevelIndex;
		public static bool levelCompleteFlag;
		public static bool levelFailFlag;
		public static bool isFired;
		public static bool leadboltFlag;
		public static bool missedObjective;
	}
}
