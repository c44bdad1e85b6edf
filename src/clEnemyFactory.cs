/*
 * Builds a pool of pre-instantiated enemies and hands out slot indexes from it. Init first calls
 * AdaptCacheCountToPlayerSize, which rewrites the per-type counts from the player's strength
 * level. It then lays out one contiguous slice of enemyArray per prefab and records where each
 * slice starts in enemyTypeStartingIndexes. GetEnemyOfTypeIndex scans only the requested slice, so
 * it needs Init to have run and the counts to be left unchanged afterwards. Finish forwards to
 * every pooled enemy, and GetNewGUID hands out increasing integers from a serialized counter.
 */
using System.Linq;
using UnityEngine;
public class clEnemyFactory : MonoBehaviour
{
	//Enemy Types. Static
	public const int cENEMY_COIN = 0;
	/// <summary>
	/// The type constants double as indexes into enemyPrefabs, enemyTypeCacheCount,
	/// enemyTypeStartingIndexes and clEnemyDispenser.cENEMY_META, so the prefab order in the
	/// inspector has to follow these values.
	/// </summary>
	public const int cENEMY_A = 1;
	public const int cENEMY_B = 2;
	public const int cENEMY_C = 3;
	public const int cENEMY_D = 4;
	public const int cENEMY_E = 5;
	public const int cENEMY_F = 6;
	public const int cENEMY_G = 7;
	public const int cENEMY_H = 8;
	public const int cENEMY_I = 9;
	
	public const int cENEMY_J = 10;
	public const int cENEMY_K = 11;
	public const int cENEMY_L = 12;
	public const int cENEMY_M = 13;
	public const int cENEMY_N = 14;
	public const int cENEMY_O = 15;
	public const int cENEMY_P = 16;
	public const int cENEMY_Q = 17;
	public const int cENEMY_R = 18;
	public const int cENEMY_S = 19;

	public const int cENEMY_T = 20;
	public const int cENEMY_U = 21;
	public const int cENEMY_V = 22;
	public const int cENEMY_W = 23;
	public const int cENEMY_X = 24;
	public const int cENEMY_Y = 25;
	public const int cENEMY_Z = 26;

	/// <summary>
	/// Init adds a further -5000 on z to this base, so every parked instance sits at local z -10000
	/// under the factory.
	/// </summary>
	public static readonly Vector3 cDEFAULT_ENEMY_POSITION 				= new Vector3(0.0f, 0.0f, -5000.0f);
	/// <summary>
	/// Horizontal gap between neighbouring pool slots, multiplied by the global slot index rather
	/// than by the index within a type.
	/// </summary>
	public static readonly float cDEFAULT_ENEMY_TYPE_SPACING 			= 2.0f;

	/// <summary>
	/// Indexed by type constant; its length, not the count table's, limits which types Init creates
	/// and which GetEnemyOfTypeIndex accepts.
	/// </summary>
	public clEnemyBase[] enemyPrefabs;
	
	/// <summary>
	/// Entries cENEMY_A to cENEMY_S are overwritten by AdaptCacheCountToPlayerSize, while the
	/// others keep their serialized values and still add to the pool size.
	/// </summary>
	public int[] enemyTypeCacheCount;
	/// <summary>
	/// Flat pool of every type's instances; a slot's index equals the id stored on the enemy in it.
	/// </summary>
	public clEnemyBase[] enemyArray;
	/// <summary>
	/// Set to the pool length at the end of Init.
	/// </summary>
	int ENEMY_COUNT;
	
	/// <summary>
	/// The slice for a type covers slots from its entry up to, but not including, that entry plus
	/// the type's count.
	/// </summary>
	public int[] enemyTypeStartingIndexes;
	
	/// <summary>
	/// Serialized counter behind GetNewGUID, so a value set in the inspector becomes the starting
	/// point.
	/// </summary>
	public int GUID_Generator;

	/// <summary>
	/// Walks the attachLevel thresholds of types B through O in order and applies the first table
	/// whose threshold the strength level is still below, or the last table when none match; for
	/// example, a level at or above B's threshold but below C's selects the table with 220 of A and
	/// 200 of B.
	/// </summary>
	void AdaptCacheCountToPlayerSize()
	{
		// Read from the singleton when this runs, so the pool reflects the level at the moment
		// Init is called.
		int statLevel = clIdleManager.GetInstance().strengthLevel;
		
		if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_B].attachLevel)
		{
			// Level below B's attach level: most of the pool goes to type A.
			enemyTypeCacheCount[cENEMY_A] = 420;
			enemyTypeCacheCount[cENEMY_B] = 30;
			enemyTypeCacheCount[cENEMY_C] = 15;
			enemyTypeCacheCount[cENEMY_D] = 10;
			enemyTypeCacheCount[cENEMY_E] = 5;
			enemyTypeCacheCount[cENEMY_F] = 5;
			enemyTypeCacheCount[cENEMY_G] = 40;
			enemyTypeCacheCount[cENEMY_H] = 40;
			enemyTypeCacheCount[cENEMY_I] = 4;

			enemyTypeCacheCount[cENEMY_J] = 1;
			enemyTypeCacheCount[cENEMY_K] = 1;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 1;
			enemyTypeCacheCount[cENEMY_P] = 1;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 1;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_C].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 220;
			enemyTypeCacheCount[cENEMY_B] = 200;
			enemyTypeCacheCount[cENEMY_C] = 25;
			enemyTypeCacheCount[cENEMY_D] = 15;
			enemyTypeCacheCount[cENEMY_E] = 5;
			enemyTypeCacheCount[cENEMY_F] = 5;
			enemyTypeCacheCount[cENEMY_G] = 40;
			enemyTypeCacheCount[cENEMY_H] = 40;
			enemyTypeCacheCount[cENEMY_I] = 4;

			enemyTypeCacheCount[cENEMY_J] = 1;
			enemyTypeCacheCount[cENEMY_K] = 1;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 1;
			enemyTypeCacheCount[cENEMY_P] = 1;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 1;
			enemyTypeCacheCount[cENEMY_S] = 2;

		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_D].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 150;
			enemyTypeCacheCount[cENEMY_B] = 160;
			enemyTypeCacheCount[cENEMY_C] = 100;
			enemyTypeCacheCount[cENEMY_D] = 50;
			enemyTypeCacheCount[cENEMY_E] = 15;
			enemyTypeCacheCount[cENEMY_F] = 15;
			enemyTypeCacheCount[cENEMY_G] = 40;
			enemyTypeCacheCount[cENEMY_H] = 40;
			enemyTypeCacheCount[cENEMY_I] = 4;

			enemyTypeCacheCount[cENEMY_J] = 1;
			enemyTypeCacheCount[cENEMY_K] = 1;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 1;
			enemyTypeCacheCount[cENEMY_P] = 1;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 1;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}

		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_E].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 100;
			enemyTypeCacheCount[cENEMY_B] = 200;
			enemyTypeCacheCount[cENEMY_C] = 100;
			enemyTypeCacheCount[cENEMY_D] = 10;
			enemyTypeCacheCount[cENEMY_E] = 25;
			enemyTypeCacheCount[cENEMY_F] = 25;
			enemyTypeCacheCount[cENEMY_G] = 40;
			enemyTypeCacheCount[cENEMY_H] = 40;
			enemyTypeCacheCount[cENEMY_I] = 16;

			enemyTypeCacheCount[cENEMY_J] = 1;
			enemyTypeCacheCount[cENEMY_K] = 1;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 10;
			enemyTypeCacheCount[cENEMY_P] = 1;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 1;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_F].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 80;
			enemyTypeCacheCount[cENEMY_B] = 100;
			enemyTypeCacheCount[cENEMY_C] = 100;
			enemyTypeCacheCount[cENEMY_D] = 60;
			enemyTypeCacheCount[cENEMY_E] = 60;
			enemyTypeCacheCount[cENEMY_F] = 60;
			enemyTypeCacheCount[cENEMY_G] = 50;
			enemyTypeCacheCount[cENEMY_H] = 50;
			enemyTypeCacheCount[cENEMY_I] = 30;

			enemyTypeCacheCount[cENEMY_J] = 1;
			enemyTypeCacheCount[cENEMY_K] = 1;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 12;
			enemyTypeCacheCount[cENEMY_P] = 1;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 1;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_G].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 20;
			enemyTypeCacheCount[cENEMY_B] = 30;
			enemyTypeCacheCount[cENEMY_C] = 50;
			enemyTypeCacheCount[cENEMY_D] = 100;
			enemyTypeCacheCount[cENEMY_E] = 120;
			enemyTypeCacheCount[cENEMY_F] = 120;
			enemyTypeCacheCount[cENEMY_G] = 60;
			enemyTypeCacheCount[cENEMY_H] = 60;
			enemyTypeCacheCount[cENEMY_I] = 50;

			enemyTypeCacheCount[cENEMY_J] = 1;
			enemyTypeCacheCount[cENEMY_K] = 1;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 12;
			enemyTypeCacheCount[cENEMY_P] = 1;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 1;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_H].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 20;
			enemyTypeCacheCount[cENEMY_B] = 20;
			enemyTypeCacheCount[cENEMY_C] = 20;
			enemyTypeCacheCount[cENEMY_D] = 60;
			enemyTypeCacheCount[cENEMY_E] = 120;
			enemyTypeCacheCount[cENEMY_F] = 120;
			enemyTypeCacheCount[cENEMY_G] = 100;
			enemyTypeCacheCount[cENEMY_H] = 100;
			enemyTypeCacheCount[cENEMY_I] = 50;

			enemyTypeCacheCount[cENEMY_J] = 10;
			enemyTypeCacheCount[cENEMY_K] = 3;
			enemyTypeCacheCount[cENEMY_L] = 1;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 12;
			enemyTypeCacheCount[cENEMY_P] = 3;
			enemyTypeCacheCount[cENEMY_Q] = 10;

			enemyTypeCacheCount[cENEMY_R] = 4;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_I].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 5;
			enemyTypeCacheCount[cENEMY_B] = 5;
			enemyTypeCacheCount[cENEMY_C] = 10;
			enemyTypeCacheCount[cENEMY_D] = 30;
			enemyTypeCacheCount[cENEMY_E] = 100;
			enemyTypeCacheCount[cENEMY_F] = 140;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 50;

			enemyTypeCacheCount[cENEMY_J] = 10;
			enemyTypeCacheCount[cENEMY_K] = 4;
			enemyTypeCacheCount[cENEMY_L] = 3;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 8;
			enemyTypeCacheCount[cENEMY_Q] = 12;

			enemyTypeCacheCount[cENEMY_R] = 6;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_J].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 15;
			enemyTypeCacheCount[cENEMY_E] = 80;
			enemyTypeCacheCount[cENEMY_F] = 120;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 50;

			enemyTypeCacheCount[cENEMY_J] = 10;
			enemyTypeCacheCount[cENEMY_K] = 4;
			enemyTypeCacheCount[cENEMY_L] = 4;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 10;
			enemyTypeCacheCount[cENEMY_Q] = 12;

			enemyTypeCacheCount[cENEMY_R] = 6;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_K].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 15;
			enemyTypeCacheCount[cENEMY_E] = 40;
			enemyTypeCacheCount[cENEMY_F] = 100;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 80;

			enemyTypeCacheCount[cENEMY_J] = 40;
			enemyTypeCacheCount[cENEMY_K] = 4;
			enemyTypeCacheCount[cENEMY_L] = 4;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 12;
			enemyTypeCacheCount[cENEMY_Q] = 12;

			enemyTypeCacheCount[cENEMY_R] = 6;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_L].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 1;
			enemyTypeCacheCount[cENEMY_E] = 1;
			enemyTypeCacheCount[cENEMY_F] = 100;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 80;

			enemyTypeCacheCount[cENEMY_J] = 40;
			enemyTypeCacheCount[cENEMY_K] = 15;
			enemyTypeCacheCount[cENEMY_L] = 4;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 12;
			enemyTypeCacheCount[cENEMY_Q] = 12;

			enemyTypeCacheCount[cENEMY_R] = 6;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_M].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 1;
			enemyTypeCacheCount[cENEMY_E] = 1;
			enemyTypeCacheCount[cENEMY_F] = 80;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 80;

			enemyTypeCacheCount[cENEMY_J] = 45;
			enemyTypeCacheCount[cENEMY_K] = 15;
			enemyTypeCacheCount[cENEMY_L] = 6;
			enemyTypeCacheCount[cENEMY_M] = 22;
			enemyTypeCacheCount[cENEMY_N] = 1;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 12;
			enemyTypeCacheCount[cENEMY_Q] = 16;

			enemyTypeCacheCount[cENEMY_R] = 8;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_N].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 1;
			enemyTypeCacheCount[cENEMY_E] = 1;
			enemyTypeCacheCount[cENEMY_F] = 20;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 80;

			enemyTypeCacheCount[cENEMY_J] = 45;
			enemyTypeCacheCount[cENEMY_K] = 15;
			enemyTypeCacheCount[cENEMY_L] = 6;
			enemyTypeCacheCount[cENEMY_M] = 42;			
			enemyTypeCacheCount[cENEMY_N] = 2;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 14;
			enemyTypeCacheCount[cENEMY_Q] = 16;

			enemyTypeCacheCount[cENEMY_R] = 8;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else if(statLevel < clEnemyDispenser.cENEMY_META[cENEMY_O].attachLevel)
		{
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 1;
			enemyTypeCacheCount[cENEMY_E] = 1;
			enemyTypeCacheCount[cENEMY_F] = 20;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 80;

			enemyTypeCacheCount[cENEMY_J] = 45;
			enemyTypeCacheCount[cENEMY_K] = 15;
			enemyTypeCacheCount[cENEMY_L] = 6;
			enemyTypeCacheCount[cENEMY_M] = 42;			
			enemyTypeCacheCount[cENEMY_N] = 2;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 18;
			enemyTypeCacheCount[cENEMY_Q] = 16;

			enemyTypeCacheCount[cENEMY_R] = 8;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
		else
		{			
			// Reached when the level is at or above O's attach level.
			enemyTypeCacheCount[cENEMY_A] = 1;
			enemyTypeCacheCount[cENEMY_B] = 1;
			enemyTypeCacheCount[cENEMY_C] = 1;
			enemyTypeCacheCount[cENEMY_D] = 1;
			enemyTypeCacheCount[cENEMY_E] = 1;
			enemyTypeCacheCount[cENEMY_F] = 20;
			enemyTypeCacheCount[cENEMY_G] = 140;
			enemyTypeCacheCount[cENEMY_H] = 140;
			enemyTypeCacheCount[cENEMY_I] = 80;

			enemyTypeCacheCount[cENEMY_J] = 45;
			enemyTypeCacheCount[cENEMY_K] = 15;
			enemyTypeCacheCount[cENEMY_L] = 6;
			enemyTypeCacheCount[cENEMY_M] = 42;			
			enemyTypeCacheCount[cENEMY_N] = 2;
			enemyTypeCacheCount[cENEMY_O] = 16;
			enemyTypeCacheCount[cENEMY_P] = 22;
			enemyTypeCacheCount[cENEMY_Q] = 16;

			enemyTypeCacheCount[cENEMY_R] = 8;
			enemyTypeCacheCount[cENEMY_S] = 2;
		}
	}

	/// <summary>
	/// Must run before GetEnemyOfTypeIndex or Finish, because both read the arrays allocated here.
	/// </summary>
	public void Init()
	{
		// Has to come first, since the total size and the slice bounds below are taken from the
		// adjusted counts.
		AdaptCacheCountToPlayerSize();

		int TOTAL_FACTORY_SIZE = 0;
		// Sums every entry, including types with no prefab, so enemyArray can be longer than the
		// number of enemies actually created.
		for(int i = 0 ; i < enemyTypeCacheCount.Count() ; i++)
		{
			TOTAL_FACTORY_SIZE += enemyTypeCacheCount[i];
		}
		Debug.Log("Total enemy Cache Size: " + TOTAL_FACTORY_SIZE);
		
		enemyArray 			= new clEnemyBase[TOTAL_FACTORY_SIZE];
		
		// Sized to the count table, so entries past the last prefab stay 0.
		enemyTypeStartingIndexes = new int [enemyTypeCacheCount.Count()];
		
		int startingIndex = 0;
		for(int type = 0 ; type < enemyPrefabs.Count() ; type++)
		{
			// startingIndex is the running total of enemies created so far; if the coin count were
			// 3 and A's 420, A's slice would start at 3 and B's at 423.
			enemyTypeStartingIndexes[type] = startingIndex;
			
			for(int j = 0 ; j < enemyTypeCacheCount[type] ; j++)
			{
				//Create and Init an instance of that enemy type
				GameObject newEnemy = Object.Instantiate(enemyPrefabs[type].gameObject);	//Slow. Factory is to be used at the start of every scene	
				// The numeric suffix restarts at 0 for each type, so names are unique only within
				// a type.
				newEnemy.name = enemyPrefabs[type].name + j.ToString();
				
				newEnemy.transform.parent = transform;
				// For global slot 10 of type 1 this gives local (20, 3, -10000), so every instance
				// is parked at its own spot.
				newEnemy.transform.localPosition = cDEFAULT_ENEMY_POSITION + new Vector3(startingIndex * cDEFAULT_ENEMY_TYPE_SPACING,  3.0f * type, -5000.0f);
				
				clEnemyBase ec = newEnemy.GetComponent<clEnemyBase>();
				
				// Unity's bool conversion makes a missing component false here.
				if(ec)
				{
					enemyArray[startingIndex] = ec; 
					// The id is the global slot index, the same value GetEnemyOfTypeIndex returns
					// for this enemy.
					enemyArray[startingIndex].id  = startingIndex;
					enemyArray[startingIndex].currentState = clEnemyBase.STATE_LIMBO;
					enemyArray[startingIndex].factoryType = type;
					enemyArray[startingIndex].isAvailable = true;
					// The computed parking position is stored on the enemy alongside the factory
					// parent.
					enemyArray[startingIndex].defaultFactoryPosition = newEnemy.transform.localPosition;
					enemyArray[startingIndex].factoryParent = transform;
					
					// Advanced only after a successful registration, so a failed instance consumes
					// no slot.
					startingIndex++;
				}
				else
				{
					Debug.Log("ERROR: Unable to create enemy Type with index: " + type);
					// Leaves the rest of this type's loop; the instance just created stays under
					// the factory, and the next type starts at the current startingIndex.
					break;
				}
			}			
		}
		
		// Taken from the allocated length, not from the number of enemies registered.
		ENEMY_COUNT = enemyArray.Length;
	}
	
	public void Process()
	{
		
	}
	
	//Use when an enemy has been spawned. When it is killed, should be relocated to default factory position
	//Finds an available enemy of the requested type index and return it.
	public int GetEnemyOfTypeIndex(int typeIndex, bool warnOutOfCache)
	{
		// Only types with a prefab have a slice; the count table may be longer than the prefab list.
		if(typeIndex < 0 || typeIndex >= enemyPrefabs.Length)
		{
			// A type without a prefab has no slice, so the request is refused before any array is
			// indexed.
			Debug.Log("ERROR -> unable to get enemy type: " + typeIndex);
			// Debug.Break pauses the editor player; callers still receive -1, the same value as an
			// exhausted cache.
			Debug.Break();
			return -1;
		}
		
		// Linear scan of the type's slice; the first match wins, so lower slots are reused first.
		for(int p = enemyTypeStartingIndexes[typeIndex] ; p < enemyTypeStartingIndexes[typeIndex] + enemyTypeCacheCount[typeIndex] ; ++p)
		{
			// A slot qualifies only while it is both marked available and in regular play.
			if(enemyArray[p].isAvailable && enemyArray[p].hasAttached == clEnemyBase.ATTACH_STATE.IN_REGULAR_PLAY)
			{
				// Returns without clearing isAvailable, so the same slot comes back until the
				// enemy itself changes that flag, as clEnemy_A.Init does.
				return p;
			}
		}
		
		//This will also log if there are not enough enemies in the dispenser to gen the required count
		if(warnOutOfCache)
		{
			Debug.Log("WARNING: Out of enemy cache for enemy index type " + typeIndex);
		}
		
		// -1 means no free slot of this type.
		return -1;
	}
	
	/// <summary>
	/// Pre-increments, so with the counter at 0 the first call returns 1; Init never resets the
	/// counter.
	/// </summary>
	public int GetNewGUID()
	{
		GUID_Generator++;
		return GUID_Generator;
	}

	/// <summary>
	/// Calls Finish on each slot in array order, running over the whole allocated length.
	/// </summary>
	public void Finish()
	{
		for(int i = 0 ; i < enemyArray.Length ; ++i)
		{
			enemyArray[i].Finish();
		}
	}
}
