/*
 * Turns pattern data into enemy spawns and tile requests on the board. A pattern is an array of
 * steps read from its last element to its first. While the state is active, each call to
 * EvaluateNextPatternReadyToLoad parses every remaining step of the loaded pattern and then loads
 * the next one, so one call handles one whole pattern. Pattern mode walks shuffled index lists and
 * moves from the easy through the medium to the hard list, with coin patterns inserted when their
 * counter is due. Sequence mode plays a fixed list and then falls back to pattern mode. Init must
 * run first, and enemyCount tracks spawned minus killed enemies so a halted wave can report when
 * it is cleared.
 */
using UnityEngine;

public class clEnemyDispenser : MonoBehaviour {
	
	/// <summary>
	/// currentState values: Process acts only on STATE_WAVE_HALT, and
	/// EvaluateNextPatternReadyToLoad loads patterns only in STATE_ACTIVE.
	/// </summary>
	public const int STATE_IDLE = 0;
	public const int STATE_ACTIVE = 1;
	public const int STATE_GAME_OVER = 2;
	public const int STATE_WAVE_HALT = 3;

	/// <summary>
	/// mode values. ParseStepInstructions reads the pattern fields for MODE_PATTERN and
	/// MODE_TUTORIAL, and the sequence fields for every other mode.
	/// </summary>
	public const int MODE_PATTERN = 0;
	public const int MODE_TUTORIAL = 2;
	public const int MODE_SEQUENCE = 3;

	public int enemyCount;
	public int maxEnemyCount;
	public int shufflePatternIndex;
	public int previousShufflePatternIndex;
	public int shuffleDifficultyIndex;
	public int shufflePatternIndexCount;
	public int shuffleElapsedPatternsCount;
	public int shuffleElapsedPatternsTargetCount;
	public int mode = -1;

	/// <summary>
	/// Indexed by shuffleDifficultyIndex. ParseFullPattern also raises difficulty once
	/// shuffleElapsedPatternsCount exceeds the entry, but with thresholds this large the end of a
	/// shuffle list normally comes first.
	/// </summary>
	private int[] cDIFFICULTY_ELAPSED_PATTERNS_TARGET = new int[] {
		99999,
		999999,
		99999
	};

	//PATTERN related variables
	public clPatternDefs.ePatternType patternType;
	/// <summary>
	/// patternCursor counts down from patternPointer.Length, and the step being parsed is
	/// patternPointer[patternCursor].
	/// </summary>
	public clPatternDefs.stPatternBlock patternListPointer;
	public clPatternDefs.stStepperPattern[] patternPointer;
	public int patternIndex;
	public int patternCursor;
	public bool dumpPatternDebugData;
	public int patternRepeatCounter;
	public int coinPatternCounter;
	/// <summary>
	/// Static, so every dispenser shares it; StartPatternMode sets it to 4.
	/// </summary>
	public static int coinPatternTarget;
	public clPatternDefs.ePatternType previousPatternType;
	public bool loadedCoinsPattern;
	private int availableCoinPatternsCount;

	//SEQUENCE related variables
	public int sequencePatternIndex;
	public int sequencePatternCursor;
	public clPatternDefs.stPatternSequence[] sequencePatterns;
	public clPatternDefs.stPatternBlock sequencePatternListPointer;
	public clPatternDefs.stStepperPattern[] sequencePatternPointer;

	//general variables
	public int currentState;
	public int subState;
	public bool waveIsCleared;
	public int lastEnemyDumpStepID;

	private clEnemyFactory enemyFactory;
	private clMaestro maestro;

	//DEBUG
	public int DEBUG_START_AT_PATTERN;
	public int testPatternIndex = -1;
	bool warnTestingPatternOnce = true;

	/// <summary>
	/// Points patternPointer at one pattern of the list for the given type, in pAllPatterns order:
	/// easy, medium, hard, coins, tutorial. It sets the cursor to the pattern's length so the next
	/// parse starts from the last step. While testPatternIndex is set and the mode is not tutorial,
	/// the requested index is replaced by it.
	/// </summary>
	public void LoadPattern(clPatternDefs.ePatternType thePatternType, int thePatternIndex)
	{
		if(testPatternIndex != -1 && mode != MODE_TUTORIAL)
		{
			if (warnTestingPatternOnce)
			{
				warnTestingPatternOnce = false;
				Debug.Log("WARNING: Testing pattern index: " + testPatternIndex);
			}
			thePatternIndex = testPatternIndex;
		}

		if(dumpPatternDebugData)
			Debug.Log("=========      P - Load Pattern type : "+thePatternType+"  Index "+thePatternIndex+"   ================================");

		switch(thePatternType)
		{
			case clPatternDefs.ePatternType.EASY:
				patternListPointer = clPatternDefs.pPatternData.pAllPatterns[0];
				break;
			case clPatternDefs.ePatternType.MEDIUM:
				patternListPointer = clPatternDefs.pPatternData.pAllPatterns[1];
				break;
			case clPatternDefs.ePatternType.HARD:
				patternListPointer = clPatternDefs.pPatternData.pAllPatterns[2];
				break;
			case clPatternDefs.ePatternType.COINS:
				patternListPointer = clPatternDefs.pPatternData.pAllPatterns[3];
				break;
			case clPatternDefs.ePatternType.TUTORIAL:
				patternListPointer = clPatternDefs.pPatternData.pAllPatterns[4];
				break;
			default:
				Debug.Log ("ERROR: Unknown pattern type");
				break;
		}

		patternType = thePatternType;

		// An out-of-range index returns here after patternType has already changed, so
		// patternPointer and patternCursor still describe the previously loaded pattern.
		if(thePatternIndex >= patternListPointer.pPattern.Count)
		{
			Debug.Log("ERROR: Attempt to get a pattern index out of range. List: "+patternType.ToString()+" index: "+thePatternIndex);
			return;
		}

		patternPointer = patternListPointer.pPattern[thePatternIndex];

		if(patternListPointer.pPattern.Count < 1)
		{
			Debug.Log("ERROR: Loaded pattern length is < 1; pattern index is: "+thePatternIndex+" on list: "+patternType.ToString() );
		}

		// The parse loops decrement the cursor before use, so a length of 3 gives steps 2, 1 and
		// 0, and then the end at -1.
		patternCursor = patternPointer.Length;
		patternIndex = thePatternIndex;
	}


	//========= SEQUENCE STUFF ============================================

	public void StartSequenceMode( ref clPatternDefs.stPatternSequence[] thePatternSequence)
	{
		// Switches to sequence mode and loads the first entry of the given list. The list is kept
		// by reference, and each entry names a pattern type and an index.
		if (dumpPatternDebugData)
			Debug.Log("Requested to start SEQUENCE MODE");

		currentState = STATE_ACTIVE;

		mode = MODE_SEQUENCE;
		sequencePatternIndex = 0;
		sequencePatterns = thePatternSequence;
		LoadSequencePattern(thePatternSequence[0].patternType, thePatternSequence[0].index);
	}
	
	/// <summary>
	/// Parses every remaining step of the current sequence pattern in one call, then loads the next
	/// entry. After the last entry it switches mode to MODE_PATTERN without loading anything, so
	/// later calls go through ParseFullPattern.
	/// </summary>
	public void ParseSequencePattern()
	{
		bool shouldContinue = true;
		while (shouldContinue)
		{
			sequencePatternCursor--;

			if(sequencePatternCursor < 0)//end of pattern
			{
				if (dumpPatternDebugData)
					Debug.Log("P - SEQUENCE - End of Pattern");	
				

				sequencePatternIndex++;

				if(sequencePatternIndex >= sequencePatterns.Length)//end of pattern list
				{
					if (dumpPatternDebugData)
						Debug.Log("P - SEQUENCE - Pattern List ended! REVERTING TO PATTERN MODE");	

					mode = MODE_PATTERN;	
					return;			
				}				

				LoadSequencePattern(sequencePatterns[sequencePatternIndex].patternType, sequencePatterns[sequencePatternIndex].index);
				shouldContinue = false;
			}
			else
			{

				if (dumpPatternDebugData)
					Debug.Log("P - SEQUENCE Pattern Step");

				ParseStepInstructions();
			}

		}
	}

	/// <summary>
	/// Uses the same list selection as LoadPattern but writes only the sequence fields, leaving
	/// pattern-mode state untouched.
	/// </summary>
	private void LoadSequencePattern(clPatternDefs.ePatternType thePatternType, int thePatternIndex)
	{	
		if (dumpPatternDebugData)
			Debug.Log("P - SEQUENCE Load Pattern type : " + thePatternType + "  Index " + thePatternIndex);

		switch (thePatternType)
		{
			case clPatternDefs.ePatternType.EASY:
				sequencePatternListPointer = clPatternDefs.pPatternData.pAllPatterns[0];
				break;
			case clPatternDefs.ePatternType.MEDIUM:
				sequencePatternListPointer = clPatternDefs.pPatternData.pAllPatterns[1];
				break;
			case clPatternDefs.ePatternType.HARD:
				sequencePatternListPointer = clPatternDefs.pPatternData.pAllPatterns[2];
				break;
			case clPatternDefs.ePatternType.COINS:
				sequencePatternListPointer = clPatternDefs.pPatternData.pAllPatterns[3];
				break;
			case clPatternDefs.ePatternType.TUTORIAL:
				sequencePatternListPointer = clPatternDefs.pPatternData.pAllPatterns[4];
				break;
			default:
				Debug.Log("ERROR: Unknown pattern type");
				break;
		}

		if (thePatternIndex >= sequencePatternListPointer.pPattern.Count)
		{
			Debug.Log("ERROR: SEQUENCE - Attempt to get a pattern index out of range. List: " + thePatternType.ToString() + " index: " + thePatternIndex);
			return;
		}

		sequencePatternPointer = sequencePatternListPointer.pPattern[thePatternIndex];

		if (sequencePatternListPointer.pPattern.Count < 1)
		{
			Debug.Log("ERROR: SEQUENCE Loaded pattern length is < 1; pattern index is: " + thePatternIndex + " on list: " + thePatternType.ToString());
		}

		sequencePatternCursor = sequencePatternPointer.Length;
	}
	//============= END OF SEQUENCE STUFF ==============================



	//============ PATTERN STUFF =======================================
	public void StartPatternMode()
	{
		// Resets pattern-mode progression: the easy shuffle list from slot 0, no pending repeats
		// and the coin counters cleared. The first pattern comes from DEBUG_START_AT_PATTERN on
		// the easy list, or from testPatternIndex on the current patternType. The shuffle list is
		// only consulted when that pattern ends.
		if(dumpPatternDebugData)
			Debug.Log("P - Start Pattern Mode");
		
		
		currentState = STATE_ACTIVE;

		mode = MODE_PATTERN;
		patternRepeatCounter = 0;
		// -1 differs from every real slot, so a PI_REP step in the first pattern takes its repeat
		// count.
		previousShufflePatternIndex = -1;
		if(testPatternIndex == -1)
		{
			LoadPattern(clPatternDefs.ePatternType.EASY, DEBUG_START_AT_PATTERN);
		}
		else
		{
			LoadPattern(patternType, testPatternIndex);
		}

		shuffleDifficultyIndex = 0;
		shufflePatternIndex = 0;
		shufflePatternIndexCount = clPatternDefs.lstEasyIndexShuffle.Length;
		shuffleElapsedPatternsCount = 0;
		shuffleElapsedPatternsTargetCount = cDIFFICULTY_ELAPSED_PATTERNS_TARGET[shuffleDifficultyIndex];

		loadedCoinsPattern = false;
		coinPatternCounter = 0;
		coinPatternTarget = 4;
		// Counted once here; coin patterns are then drawn with Random.Range(0, count), which gives
		// any index below this.
		availableCoinPatternsCount = clPatternDefs.pPatternData.pAllPatterns[3].pPattern.Count;
	}

	/// <summary>
	/// Parses all remaining steps of the loaded pattern, then decides at the end what comes next. A
	/// coin pattern is loaded when coinPatternCounter has reached coinPatternTarget. Otherwise the
	/// same shuffle slot plays again while repeats remain, or the next slot is taken. When the slot
	/// list runs out, difficulty steps up and the slot restarts at 0.
	/// </summary>
	public void ParseFullPattern()
	{
		bool shouldContinue = true;
		while (shouldContinue)
		{
			patternCursor--;

			if(patternCursor < 0)//end of pattern
			{
				if (dumpPatternDebugData)
					Debug.Log("P - End of Pattern");

				// The coin pattern is loaded without advancing the shuffle slot, and LoadPattern
				// sets patternType to COINS. The type saved in previousPatternType is restored
				// when the coin pattern ends.
				if (coinPatternCounter >= coinPatternTarget)//check if it's time to load a pattern containing the coins
				{
					coinPatternCounter = 0;

					loadedCoinsPattern = true;
					previousPatternType = patternType;
					
					
					LoadPattern(clPatternDefs.ePatternType.COINS, Random.Range(0, availableCoinPatternsCount));
					shouldContinue = false;
					
					break;//this makes this pass load a pattern full of coins BEFORE it reaches the expected pattern
				}

				if(loadedCoinsPattern)//revert the pattern type if we are loading a coins pattern
				{
					loadedCoinsPattern = false;
					patternType = previousPatternType;
				}

				// Repeat trace: a PI_REP step with param 2 sets the counter to 2 on the first
				// play. The first end lowers it to 1 and reloads the same slot; the second end
				// lowers it to 0 and advances, so the pattern plays twice. Without PI_REP the
				// counter is 0 and the slot advances at once.
				if (patternRepeatCounter > 0)//we need to repeat this pattern
				{
					patternRepeatCounter--;
				}

				if (patternRepeatCounter <= 0)//no repeat - move to the next index
				{
					// Recording the slot before advancing lets PI_REP in the next pattern see a
					// new slot and take its count, while a replay of the same slot keeps the count
					// that remains.
					previousShufflePatternIndex = shufflePatternIndex;
					shufflePatternIndex++;
				}
				
				shuffleElapsedPatternsCount++;				

				//check if we should change the difficulty
				if (shufflePatternIndex >= shufflePatternIndexCount || shuffleElapsedPatternsCount > shuffleElapsedPatternsTargetCount)
				{
					if (dumpPatternDebugData)
						Debug.Log("P - Pattern index looped!");

					// Easy moves to medium and medium to hard, each raising
					// shuffleDifficultyIndex. Hard stays hard, remixes its list and leaves the
					// index unchanged. Both the move into hard and each pass within hard call
					// maestro.DecrementEmptyRoad.
					switch (patternType)
					{
						case clPatternDefs.ePatternType.EASY:
							if (dumpPatternDebugData)
								Debug.Log("P - Pattern Type changed to MEDIUM!");
							shuffleDifficultyIndex++;
							shufflePatternIndexCount = clPatternDefs.lstMediumIndexShuffle.Length;
							patternType = clPatternDefs.ePatternType.MEDIUM;
							break;
						case clPatternDefs.ePatternType.MEDIUM:
							if (dumpPatternDebugData)
								Debug.Log("P - Pattern Type changed to HARD!");

							shuffleDifficultyIndex++;
							shufflePatternIndexCount = clPatternDefs.lstHardIndexShuffle.Length;

							maestro.DecrementEmptyRoad();//we need more solid tiles

							patternType = clPatternDefs.ePatternType.HARD;
							break;
						case clPatternDefs.ePatternType.HARD:
							if (dumpPatternDebugData)
								Debug.Log("P - Pattern Type already at HARD! REPEAT");

							clPatternDefs.mPatternMixer(ref clPatternDefs.lstHardIndexShuffle);
							maestro.DecrementEmptyRoad();//we need more solid tiles
							break;
						case clPatternDefs.ePatternType.TUTORIAL:
							//do nothing. It shouldn't ever get here on tutoriall...
							break;
					}

					// The threshold follows the new difficulty. The slot is then reset to 0, so
					// GetShufflePatternIndexForCurrentDifficulty reads the new list from its
					// start.
					shuffleElapsedPatternsCount = 0;
					shuffleElapsedPatternsTargetCount = cDIFFICULTY_ELAPSED_PATTERNS_TARGET[shuffleDifficultyIndex];

					//restart the shuffle counter for the next list
					shufflePatternIndex = 0;

					//load the requested level 
					patternIndex = GetShufflePatternIndexForCurrentDifficulty();

				}
				else
				{
					
					patternIndex = GetShufflePatternIndexForCurrentDifficulty();
				}


				// In test mode the shuffle counters are pinned at 0. Because the mode here is not
				// tutorial, LoadPattern swaps DEBUG_START_AT_PATTERN for testPatternIndex, so the
				// test pattern replays every time.
				if(testPatternIndex != -1)//if testing a specific pattern
				{
					shuffleElapsedPatternsCount = 0;
					shuffleElapsedPatternsTargetCount = 99999;

					shufflePatternIndex = 0;
					LoadPattern(patternType, DEBUG_START_AT_PATTERN);//load always the same pattern
				}
				else
				{
					LoadPattern(patternType, patternIndex);
				}

				shouldContinue = false;
			}
			else
			{

				if (dumpPatternDebugData)
					Debug.Log("P - Pattern Step; Pattern Index : "+patternIndex+" Cursor: "+patternCursor);

				ParseStepInstructions();
			}
		}
	}

	/// <summary>
	/// Maps shuffleDifficultyIndex 0, 1 and 2 to the easy, medium and hard shuffle lists and reads
	/// the current slot; any other value falls back to the hard list.
	/// </summary>
	public int GetShufflePatternIndexForCurrentDifficulty()
	{
		switch (shuffleDifficultyIndex)
		{
			case 0:
				return clPatternDefs.lstEasyIndexShuffle[shufflePatternIndex];
			case 1:
				return clPatternDefs.lstMediumIndexShuffle[shufflePatternIndex];
			case 2:
				return clPatternDefs.lstHardIndexShuffle[shufflePatternIndex];
		}

		return clPatternDefs.lstHardIndexShuffle[shufflePatternIndex];

	}

	//============ END OF PATTERN STUFF =================================

	//Used by both PATTERN and SEQUENCE modes
	private void ParseStepInstructions()
	{
		// Handles the step at the active mode's cursor. The step-level instruction comes first,
		// where only PI_REP has an effect. Then one node instruction per board column runs, which
		// can spawn an enemy or request a tile type.
		clPatternDefs.stStepperPattern[] lPatternPtr;
		int lPatternCursor;

		if (mode == MODE_PATTERN || mode == MODE_TUTORIAL)
		{
			if (dumpPatternDebugData)
				Debug.Log("Parsing PATTERN MODE");

			lPatternPtr = patternPointer;
			lPatternCursor = patternCursor;
		}
		else
		{
			if (dumpPatternDebugData)
				Debug.Log("Parsing SEQUENCE MODE");

			lPatternPtr = sequencePatternPointer;
			lPatternCursor = sequencePatternCursor;
		}

		switch (lPatternPtr[lPatternCursor].patternInstruction)
		{
			case clPatternDefs.PI_NOP:
				//do nothing
				break;
			case clPatternDefs.PI_RND:
				//do nothing
				break;
			case clPatternDefs.PI_REP://repeat pattern

				// PI_REP takes its count only the first time a shuffle slot plays, while replays
				// keep counting down. patternRepeatCounter is also changed by sequence steps,
				// since they pass through here too.
				if (shufflePatternIndex != previousShufflePatternIndex)
				{
					previousShufflePatternIndex = shufflePatternIndex;
					patternRepeatCounter = lPatternPtr[lPatternCursor].patternParam1;

					if (dumpPatternDebugData)
						Debug.Log("Repeat Pattern Instruction with repetitions: " + patternRepeatCounter);
				}

				break;
			default:
				//do nothing;
				break;
		}

		// Each column of the step has its own node instruction and parameters A, B and C.
		for (int iNodes = 0; iNodes < clMaestro.cCOLUMNS; iNodes++)
		{
			switch (lPatternPtr[lPatternCursor].nodeInstruction[iNodes])
			{
				case clPatternDefs.NI_ENMY://enemy

					int TYPE = lPatternPtr[lPatternCursor].nodeParamA[iNodes];
					int ENMY_PARAM_B = lPatternPtr[lPatternCursor].nodeParamB[iNodes];
					int ENMY_PARAM_C = lPatternPtr[lPatternCursor].nodeParamC[iNodes];

					if (TYPE == clPatternDefs.NP_EN_S)//power-up spikes
					{

						// Spikes spawn with a chance of 1 in paramC: with paramC 4,
						// Random.Range(0, 4) returns 0 to 3 and only 0 spawns. The continue moves
						// on to the next column. A paramC of 0 or 1 always spawns, because Range
						// then returns 0.
						if (UnityEngine.Random.Range(0, ENMY_PARAM_C) != 0)
						{
							continue;
						}
					}


					// -1 means the factory had no free enemy of this type. The break leaves only
					// the switch, so the remaining columns are still processed.
					int mySpawnEnemyIndex = SpawnEnemy(TYPE);
					if (mySpawnEnemyIndex == -1)
					{
						break;
					}

					// With maxStepper equal to cROWS minus the pattern length, the row reduces to
					// Length - cursor - 1. For a 3-step pattern, cursor 2 fills row 0, cursor 1
					// row 1 and cursor 0 row 2, so the last array element lands on the first row.
					int maxStepper = clMaestro.cROWS - lPatternPtr.Length;
					int lStepperPatternIndex = maestro.GetNodeIndex(clMaestro.cROWS - lPatternCursor - 1 - maxStepper, iNodes);
					maestro.PlaceEnemyAtNode(mySpawnEnemyIndex, lStepperPatternIndex, ENMY_PARAM_B, ENMY_PARAM_C);

					if (dumpPatternDebugData)
					{
						Debug.Log("P - Instruction Index: " + iNodes + " NI_ENMY " + TYPE + " paramB " + ENMY_PARAM_B + " paramC " + ENMY_PARAM_C + " at node " + lStepperPatternIndex);
					}

					break;

				case clPatternDefs.NI_DISA://empty
					//do nothing
					break;

				// Tile steps pass parameter A of the column to the ocean manager as a tile type
				// request.
				case clPatternDefs.NI_TILE://tile block
					int TILE_TEXTURE_INDEX = lPatternPtr[lPatternCursor].nodeParamA[iNodes];
					clOceanManager.instance.RequestTileType(TILE_TEXTURE_INDEX);

					break;
							
			}
		}
	}

	
	/// <summary>
	/// Asks the factory for an index of the requested type. On success the enemy gets a new GUID
	/// through Init and is counted in enemyCount, which clEnemyBase.Kill lowers through
	/// NotifyEnemyHasBeenKilled.
	/// </summary>
	public int SpawnEnemy(int requestedType)
	{
		
		int mySpawnEnemyIndex = enemyFactory.GetEnemyOfTypeIndex(requestedType, false);

		if(mySpawnEnemyIndex != -1)
		{

			enemyFactory.enemyArray[mySpawnEnemyIndex].Init();
			enemyCount ++;

			return mySpawnEnemyIndex;
		}
				
		return -1;//couldn't create the requested type
	}

	/// <summary>
	/// Fetches the maestro and factory, so it must run before any start or parse call. It resets
	/// the three shuffle lists through mPatternSetLinearProgression, and the dispenser stays idle
	/// until a start method activates it.
	/// </summary>
	public void Init()
	{
		currentState = STATE_IDLE;
		maestro = clGameRefs.pEngine.pScript.maestro;
		enemyFactory = clGameRefs.pEngine.pScript.enemyFactory;

		enemyCount = 0;
		lastEnemyDumpStepID = -1;

		clPatternDefs.mPatternSetLinearProgression(ref clPatternDefs.lstEasyIndexShuffle);
		clPatternDefs.mPatternSetLinearProgression(ref clPatternDefs.lstMediumIndexShuffle);
		clPatternDefs.mPatternSetLinearProgression(ref clPatternDefs.lstHardIndexShuffle);
	}

	public void Finish()
	{
		currentState = STATE_GAME_OVER;
	}

	/// <summary>
	/// Only the wave-halt state does work here: once every spawned enemy has been killed,
	/// enemyCount is 0 and waveIsCleared is set. Pattern loading is driven through
	/// EvaluateNextPatternReadyToLoad instead.
	/// </summary>
	public void Process()
	{
		switch (currentState)
		{
			case STATE_IDLE:
				break;

			case STATE_ACTIVE:

				switch (mode)
				{
					case MODE_PATTERN:
						break;


					case MODE_SEQUENCE:
						break;

					case MODE_TUTORIAL:
						break;
				}

				break;

			case STATE_GAME_OVER:
				break;

			case STATE_WAVE_HALT:

				if (enemyCount == 0)//we are here after notifyEnemyHasBeenKilled is called, so killing the last one will trigger the wave clear
				{
					waveIsCleared = true;
				}

				break;
			
		}

	}

	/// <summary>
	/// Parses and loads one full pattern per call while active. It returns false in every other
	/// state, including wave halt, so nothing new spawns after Halt. Tutorial mode goes through
	/// ParseFullPattern just as pattern mode does.
	/// </summary>
	public bool EvaluateNextPatternReadyToLoad()
	{
		if (currentState != STATE_ACTIVE)//check if we should load a new pattern when we let the wave halt state
		{
			return false;
		}

		if (mode == MODE_SEQUENCE)
		{
			ParseSequencePattern();
			return true;
		}

		ParseFullPattern();

		return true;
	}

	/// <summary>
	/// A count below zero is only logged, not clamped.
	/// </summary>
	public void NotifyEnemyHasBeenKilled(int enemyIndex)
	{
		enemyCount--;
		if(enemyCount < 0)
			Debug.Log("Enemy count went bellow zero with enemy index "+enemyIndex);
	}

	public void Halt()
	{
		currentState = STATE_WAVE_HALT;
	}

	/// <summary>
	/// Calls GoUnder on every enemy the factory reports as in use, meaning not available.
	/// </summary>
	public void SendEnemiesUnder()
	{
		for(int iEnemy=0; iEnemy < enemyFactory.enemyArray.Length; iEnemy++)
		{
			if (!enemyFactory.enemyArray[iEnemy].IsAvailable())
			{
				enemyFactory.enemyArray[iEnemy].GoUnder();
			}
		}
	}

	/// <summary>
	/// Each entry holds the strength level at which the player can attach that enemy type, a
	/// disable-collider level and a market value.
	/// </summary>
	public static stEnemyMetaData cMETA_ENEMY_PADDING = new stEnemyMetaData(0, 0, 0);
	public static stEnemyMetaData cMETA_ENEMY_A = new stEnemyMetaData(0, 5, 65);
	public static stEnemyMetaData cMETA_ENEMY_B = new stEnemyMetaData(3, 10, 125);
	public static stEnemyMetaData cMETA_ENEMY_C = new stEnemyMetaData(8, 15, 213);
	public static stEnemyMetaData cMETA_ENEMY_D = new stEnemyMetaData(15, 20, 322);
	public static stEnemyMetaData cMETA_ENEMY_E = new stEnemyMetaData(20, 30, 461);
	public static stEnemyMetaData cMETA_ENEMY_F = new stEnemyMetaData(35, 40, 593);
	public static stEnemyMetaData cMETA_ENEMY_G = new stEnemyMetaData(50, 50, 667);
	public static stEnemyMetaData cMETA_ENEMY_H = new stEnemyMetaData(70, 60, 751);
	public static stEnemyMetaData cMETA_ENEMY_I = new stEnemyMetaData(90, 70, 854);
	public static stEnemyMetaData cMETA_ENEMY_J = new stEnemyMetaData(110, 80, 4825);
	public static stEnemyMetaData cMETA_ENEMY_K = new stEnemyMetaData(140, 90, 21074);
	public static stEnemyMetaData cMETA_ENEMY_L = new stEnemyMetaData(160, 120, 102301);
	public static stEnemyMetaData cMETA_ENEMY_M = new stEnemyMetaData(180, 180, 152301);
	public static stEnemyMetaData cMETA_ENEMY_N = new stEnemyMetaData(199, 190, 292301);
	public static stEnemyMetaData cMETA_ENEMY_O = new stEnemyMetaData(999, 999, 292301);
	public static stEnemyMetaData cMETA_ENEMY_P = new stEnemyMetaData(999, 999, 0);
	public static stEnemyMetaData cMETA_ENEMY_Q = new stEnemyMetaData(60, 10, 5000);
	public static stEnemyMetaData cMETA_ENEMY_R = new stEnemyMetaData(120, 150, 25000);
	public static stEnemyMetaData cMETA_ENEMY_S = new stEnemyMetaData(999, 999, 0);

	/// <summary>
	/// AttachToPlayer indexes this array by factoryType, and the padding entry fills index 0. Array
	/// position is the lookup key, so inserting an entry shifts the data of every later type.
	/// </summary>
	public static stEnemyMetaData[] cENEMY_META = new stEnemyMetaData[] { 
		cMETA_ENEMY_PADDING,
		cMETA_ENEMY_A,
		cMETA_ENEMY_B,
		cMETA_ENEMY_C,
		cMETA_ENEMY_D,
		cMETA_ENEMY_E,
		cMETA_ENEMY_F,
		cMETA_ENEMY_G,
		cMETA_ENEMY_H,
		cMETA_ENEMY_I,
		cMETA_ENEMY_J,
		cMETA_ENEMY_K,
		cMETA_ENEMY_L,
		cMETA_ENEMY_M,
		cMETA_ENEMY_N,
		cMETA_ENEMY_O,
		cMETA_ENEMY_P,
		cMETA_ENEMY_Q,
		cMETA_ENEMY_R,
		cMETA_ENEMY_S
	};

	public struct stEnemyMetaData
	{
		public int attachLevel;
		public int disableColliderLevel;
		public int marketValue;

		public stEnemyMetaData(int attachLevel, int disableColliderLevel, int marketValue)
		{
			this.attachLevel = attachLevel;
			this.disableColliderLevel = disableColliderLevel;
			this.marketValue = marketValue;
		}
	}
	
}
