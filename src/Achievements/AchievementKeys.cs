/*
 * Holds the string keys that name each achievement. The same values are added to the unlocked
 * list, passed to ScoreManager.Current.SaveAchievements and restored through
 * SetUnlockedAchievements, where they are matched by string equality. A changed value would
 * therefore not match a key saved under the old one. They also index the titles and descriptions
 * in the text store.
 */
using System;

namespace Obnelio.ToadsWorld.Achievements
{
    public class AchievementKeys
    {
        /// <summary>
        /// Each value equals its constant's name, so a key in the queue or a saved list reads the
        /// same as the constant.
        /// </summary>
        public const String kAchievementKey01 = "kAchievementKey01";
        public const String kAchievementKey02 = "kAchievementKey02";
        public const String kAchievementKey03 = "kAchievementKey03";

        /// <summary>
        /// Keys must stay unique, because the text store is filled with Add under each key.
        /// </summary>
        public const String kAchievementKey04 = "kAchievementKey04";
        public const String kAchievementKey05 = "kAchievementKey05";
        public const String kAchievementKey06 = "kAchievementKey06";

        public const String kAchievementKey07 = "kAchievementKey07";
        public const String kAchievementKey08 = "kAchievementKey08";
        public const String kAchievementKey09 = "kAchievementKey09";

        public const String kAchievementKey10 = "kAchievementKey10";
        public const String kAchievementKey11 = "kAchievementKey11";
        public const String kAchievementKey12 = "kAchievementKey12";

        public const String kAchievementKey13 = "kAchievementKey13";
        public const String kAchievementKey14 = "kAchievementKey14";
        public const String kAchievementKey15 = "kAchievementKey15";

        public const String kAchievementKey16 = "kAchievementKey16";
        public const String kAchievementKey17 = "kAchievementKey17";
        public const String kAchievementKey18 = "kAchievementKey18";

        public const String kAchievementKey19 = "kAchievementKey19";
        public const String kAchievementKey20 = "kAchievementKey20";
        public const String kAchievementKey21 = "kAchievementKey21";

        public const String kAchievementKey22 = "kAchievementKey22";
        public const String kAchievementKey23 = "kAchievementKey23";
        public const String kAchievementKey24 = "kAchievementKey24";

        public const String kAchievementKey25 = "kAchievementKey25";
        public const String kAchievementKey26 = "kAchievementKey26";
        public const String kAchievementKey27 = "kAchievementKey27";

        public const String kAchievementKey28 = "kAchievementKey28";
        public const String kAchievementKey29 = "kAchievementKey29";
        public const String kAchievementKey30 = "kAchievementKey30";
    }
}
