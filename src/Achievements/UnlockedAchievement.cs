/*
 * Records one unlocked achievement's key and whether it has been uploaded yet.
 */
namespace Obnelio.ToadsWorld.Achievements
{
	public class UnlockedAchievement
	{
		public string AchievementKey {get; set;}
		public bool IsUploaded {get; set;}
		
		public UnlockedAchievement ()
		{
		}
	}
}
