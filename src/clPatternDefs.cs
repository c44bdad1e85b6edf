/*
 * Holds the level pattern data and the ways to order it. mLoadPatternDefs deserializes a binary
 * resource into pPatternData: a list of blocks indexed by ePatternType, each block a list of
 * patterns, and each pattern an array of steps. Each step is a stStepperPattern carrying a pattern
 * instruction plus parallel per-node arrays. Loading also sizes one index array per difficulty;
 * mPatternSetLinearProgression or mPatternMixer then fills it with an in-order or shuffled play
 * order. DumpPatternsDataAsCode logs the loaded data for inspection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class clPatternDefs
{
    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder without the extension, so both
    /// paths name the same PatternDefs.bytes. The .bytes extension makes Unity import the file as a
    /// TextAsset holding raw bytes.
    /// </summary>
    public static readonly string cPATH_FILE_SAVE = "/Resources/Data/PatternDefs.bytes";
    public static readonly string cPATH_FILE_LOAD = "Data/PatternDefs";


    public static stAllPatterns pPatternData;

    /// <summary>
    /// The enum order doubles as each block's position in pAllPatterns (EASY 0, MEDIUM 1, HARD 2 in
    /// mLoadPatternDefs), so reordering it changes which block is read.
    /// </summary>
    public enum ePatternType
    {
        EASY, MEDIUM, HARD, COINS, TUTORIAL
    }

    // PI = Pattern instruction
    public const int PI_NOP = -1;
    public const int PI_RND = 1;
    public const int PI_REP = 2;

    // NI = Node intruction
    public const int NI_VOID = -1;
    public const int NI_ENMY = 0;
    public const int NI_DISA = 1;
    public const int NI_TILE = 2;

    // NP = Node Prefab 
    public const int NP_COIN = 0;
    public const int NP_EN_A = 1;
    public const int NP_EN_B = 2;
    public const int NP_EN_C = 3;
    public const int NP_EN_D = 4;
    public const int NP_EN_E = 5;
    public const int NP_EN_F = 6;
    public const int NP_EN_G = 7;
    public const int NP_EN_H = 8;
    public const int NP_EN_I = 9;
    public const int NP_EN_J = 10;
    public const int NP_EN_K = 11;
    public const int NP_EN_L = 12;
    public const int NP_EN_M = 13;
    public const int NP_EN_N = 14;
    public const int NP_EN_O = 15;
    public const int NP_EN_P = 16;
    public const int NP_EN_Q = 17;
    public const int NP_EN_R = 18;
    public const int NP_EN_S = 19;
    public const int NP_EN_T = 20;
    public const int NP_EN_U = 21;
    public const int NP_EN_V = 22;
    public const int NP_EN_W = 23;
    public const int NP_EN_X = 24;
    public const int NP_EN_Y = 25;
    public const int NP_EN_Z = 26;

    /// <summary>
    /// BinaryFormatter writes type and field names into the data, so renaming or restructuring
    /// these serializable structs can stop the existing file from loading.
    /// </summary>
    [Serializable]
    public struct stStepperPattern
    {
        public int patternInstruction;  //The instruction stored in this piece - PI_NOP, PI_RND, PI_REP...
        public int patternParam1;  //this var I normaly use to limit loops or to store distances
        public int patternParam2;  //the same as above but for a 2nd set of options

        /// <summary>
        /// The four node arrays run in parallel: entry n of each describes node n.
        /// DumpPatternsDataAsCode reads the first clMaestro.cCOLUMNS entries of three of them.
        /// </summary>
        public int[] nodeInstruction;  //the instruction stored in this piece - NI_VOID, NI_ENMY, NI_DISA...
        public int[] nodeParamA;  //the behaviour of the instruction ( armored type , move speed , etc )
        public int[] nodeParamB;  //the 2nd behaviour of the instruction ( shield type , move interval, etc )
        public int[] nodeParamC;

        public stStepperPattern(int patternInstruction, int patternParam1, int patternParam2, int[] nodeInstruction, int[] nodeParamA, int[] nodeParamB, int[] nodeParamC)
        {
            this.patternInstruction = patternInstruction;
            this.patternParam1 = patternParam1;
            this.patternParam2 = patternParam2;
            this.nodeInstruction = nodeInstruction;
            this.nodeParamA = nodeParamA;
            this.nodeParamB = nodeParamB;
            this.nodeParamC = nodeParamC;
        }
    }

    /// <summary>
    /// A single no-op step with seven empty node slots and zeroed parameters.
    /// </summary>
    public static stStepperPattern[] cPAT_TEMPLATE = new stStepperPattern[]
    {
        new stStepperPattern(PI_NOP,
                0,
                0,

                new int[] { NI_VOID, NI_VOID, NI_VOID, NI_VOID, NI_VOID, NI_VOID, NI_VOID},
                new int[] { 0, 0, 0, 0, 0, 0, 0 },
                new int[] { 0, 0, 0, 0, 0, 0, 0 },
                new int[] { 0, 0, 0, 0, 0, 0, 0 })
    };


    // each difficulty will have its own sequence - so for good_difficulty, we can have different ratios
    public struct stPatternSequence
    {
        public ePatternType patternType;

        public int index;

        public stPatternSequence(ePatternType patternType, int index)
        {
            this.patternType = patternType;
            this.index = index;
        }
    }

    /// <summary>
    /// Each entry pairs a pattern type with an index; here the sequence is coin patterns 0, 3 and
    /// 0.
    /// </summary>
    public static stPatternSequence[] cPAT_SEQ_COINS_AFTER_BOSS = new stPatternSequence[]
    {
        new stPatternSequence(ePatternType.COINS, 0),
        new stPatternSequence(ePatternType.COINS, 3),
        new stPatternSequence(ePatternType.COINS, 0),
    };

    [Serializable]
    public struct stAllPatterns
    {
        public List<stPatternBlock> pAllPatterns;
    }

    [Serializable]
    public struct stPatternBlock
    {
        public List<stStepperPattern[]> pPattern;
    }

    public static int[] lstEasyIndexShuffle;
    public static int[] lstMediumIndexShuffle;
    public static int[] lstHardIndexShuffle;

    public static void mLoadPatternDefs()
    {
        // Resources.Load returns null for a missing asset, and the as-cast keeps it null, so a
        // missing or wrongly typed file throws when .bytes is read.
        TextAsset fileData = Resources.Load(cPATH_FILE_LOAD) as TextAsset;
        Stream steamData = new MemoryStream(fileData.bytes);
        BinaryFormatter brfmt = new BinaryFormatter();
        pPatternData = (stAllPatterns)brfmt.Deserialize(steamData);

        // These arrays are only allocated here and hold zeros until one of the two fill methods
        // below runs on them.
        lstEasyIndexShuffle = new int[pPatternData.pAllPatterns[(int)ePatternType.EASY].pPattern.Count];
        lstMediumIndexShuffle = new int[pPatternData.pAllPatterns[(int)ePatternType.MEDIUM].pPattern.Count];
        lstHardIndexShuffle = new int[pPatternData.pAllPatterns[(int)ePatternType.HARD].pPattern.Count];

    }

    /// <summary>
    /// Writes 0, 1, 2 and so on, giving an unshuffled play order.
    /// </summary>
    public static void mPatternSetLinearProgression(ref int[] aPattern)
    {
        for (int i=0; i<aPattern.Length; i++)
        {
            aPattern[i] = i;
        }
    }

    /// <summary>
    /// Builds a random permutation of 0 to size-1, whatever the array held before. For size 3,
    /// picking position 1 from [0,1,2] stores 1, then position 1 from [0,2] stores 2, then the last
    /// value 0, giving [1,2,0].
    /// </summary>
    public static void mPatternMixer(ref int[] aPattern)
    {
        int size = aPattern.Length;
        // Arrays of length 0 or 1 are left as they are.
        if (size > 1)
        {
            int newIndex = 0;
            int s = 0;

            List<int> indexList = new List<int>(size);

            for (int i = 0; i < size; i++)
            {
                indexList.Add(i);
            }

            // Reseeds Unity's shared random generator from the clock's ticks truncated to int,
            // which affects every later UnityEngine.Random call.
            UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;

            while (indexList.Count > 0)
            {
                s = UnityEngine.Random.Range(0, indexList.Count);
                aPattern[newIndex] = indexList[s];
                newIndex++;
                indexList.RemoveAt(s);
            }
        }

    }


    /// <summary>
    /// Logs one line per difficulty, then one message per pattern with a line for each step.
    /// </summary>
    public static void DumpPatternsDataAsCode(ref stAllPatterns p)
    {

        for (int diff = 0; diff < p.pAllPatterns.Count; diff++)
        {
            Debug.Log("Difficulty index: " + diff);
            for (int pat = 0; pat < p.pAllPatterns[diff].pPattern.Count; pat++)
            {
                string output = "==== Pattern index: " + pat;

                for (int step = 0; step < p.pAllPatterns[diff].pPattern[pat].Length; step++)
                {
                    output += "\nPI: " + p.pAllPatterns[diff].pPattern[pat][step].patternInstruction;
                    output += " pa: " + p.pAllPatterns[diff].pPattern[pat][step].patternParam1;
                    output += " pb: " + p.pAllPatterns[diff].pPattern[pat][step].patternParam2;

                    output += " NI: ";
                    // nodeParamC is not included in the output.
                    for (int node = 0; node < clMaestro.cCOLUMNS; node++)
                    {
                        output += p.pAllPatterns[diff].pPattern[pat][step].nodeInstruction[node] + " , ";
                    }

                    output += " pa: ";
                    for (int node = 0; node < clMaestro.cCOLUMNS; node++)
                    {
                        output += p.pAllPatterns[diff].pPattern[pat][step].nodeParamA[node] + " , ";
                    }
                    output += " pb: ";
                    for (int node = 0; node < clMaestro.cCOLUMNS; node++)
                    {
                        output += p.pAllPatterns[diff].pPattern[pat][step].nodeParamB[node] + " , ";
                    }
                }

                Debug.Log(output);
            }
        }
    }


}
