/*
 * Holds the difficulty settings as static data. Each clDifficultyDef bundles the spawn timing,
 * enemy count and level range, boss rules, scroll factor and wave size for one level. Level0,
 * Level1 and Level2 are built once as static fields, and the Levels array lists only Level0.
 */
using UnityEngine;

public class clLevelDefs {

    public const float cDIFFICULTY_CHANGE_TIME_GAP = 0f;
    public const float cSTATIC_MOTION_SPEED = 1f;

    public class clDifficultyDef{
        
        /// <summary>
        /// Copies the eleven arguments into the fields of the same name, in the same order.
        /// </summary>
        public clDifficultyDef(
            float aDifficultyLevelTimeToLive,
            float aMinTimeToNewEnemy,
            float aRangeTimeToNewEnemy,
            int aMaxEnemyCount,
            int aMinEnemyLevelAllowed,
            int aMaxEnemyLevelAllowed,
            bool aAllowBoss,
            float aBossTimeInterval,
            int aMaxBossAppear,
            float aDefaultScrollFactor,
            int aWaveEnemyCount
            )
        {
            difficultyLevelTimeToLive = aDifficultyLevelTimeToLive;
            minTimeToNewEnemy = aMinTimeToNewEnemy;
            rangeTimeToNewEnemy = aRangeTimeToNewEnemy;
            maxEnemyCount = aMaxEnemyCount;
            minEnemyLevelAllowed = aMinEnemyLevelAllowed;
            maxEnemyLevelAllowed = aMaxEnemyLevelAllowed;
            allowBoss = aAllowBoss;
            bossTimeInterval = aBossTimeInterval;
            maxBossAppear = aMaxBossAppear;
            defaultScrollFactor = aDefaultScrollFactor;
            waveEnemyCount = aWaveEnemyCount;
    }


        public float difficultyLevelTimeToLive;
        public float minTimeToNewEnemy;
        public float rangeTimeToNewEnemy;
        public int maxEnemyCount;
        public int minEnemyLevelAllowed;
        public int maxEnemyLevelAllowed;
        public bool allowBoss;
        public float bossTimeInterval;
        public int maxBossAppear;
        public float defaultScrollFactor;
        public int waveEnemyCount;
    }

    /// <summary>
    /// The eleventh value, missing from the column comment, is waveEnemyCount. Level0 lives 999
    /// with zero spawn delay, one enemy at levels 0 to 1, and no boss.
    /// </summary>
    public static clDifficultyDef Level0 = new clDifficultyDef(
        //        timeToLive, min, range, maxEnemy, minlevel, maxlevel, allowBoss, bossInterval, maxboss, scrollfactor
        999f, 0f, 0f, 1, 0, 1, false, 0, 1, 1.0f, 1
    );

    /// <summary>
    /// 15 to live, min and range 1, up to 3 enemies, wave of 2.
    /// </summary>
    public static clDifficultyDef Level1 = new clDifficultyDef(
        //        timeToLive, min, range, maxEnemy, minlevel, maxlevel, allowBoss, bossInterval, maxboss, scrollfactor
        15f, 1f, 1f, 3, 0, 1, false, 0, 1, 1.0f, 2
        );

    public static clDifficultyDef Level2 = new clDifficultyDef(
        //timeToLive, min, range, maxEnemy, minlevel, maxlevel, allowBoss, bossInterval, maxboss, scrollfactor
        16f, 0.8f, 0.25f, 3, 0, 1, false, 0, 1, 1.0f, 3
        );

        /// <summary>
        /// Only Level0 is listed, so an index above 0 into this array is out of range.
        /// </summary>
        public static clDifficultyDef
        [] Levels = {
        Level0
    };





}
