using UnityEngine;

/// <summary>
/// Lays the road: a grid of 20 rows by 31 nodes lying across the road ahead of the jumper. While
/// the grid is within the look-ahead distance of the jumper, the dispenser parses its next pattern
/// onto rows 0 and up, and the grid then moves on to the free stretch past that pattern and the
/// empty rows that follow it. The nodes sit under their own holder, so the maestro can share its
/// object with others.
/// </summary>
public class clMaestro : MonoBehaviour
{
	public const int cROWS = 20;
	public const int cCOLUMNS = 31;

	[Header("Road Setup")]
	public float rowSpacing = 6.0f;		//z distance between two rows
	public float columnSpacing = 6.0f;		//x distance between two nodes of a row, centred on x = 0
	public float startDistance = 30.0f;		//z of the first row at the start of a run
	public float lookAheadDistance = 300.0f;	//the grid is filled while it lies closer than this ahead of the jumper
	public int emptyRoadRows = 5;			//empty rows left between two patterns

	public clNode[] nodesArray;
	public int enemiesOnRoad;				//placed enemies not yet killed
	public bool isRunning;

	private Transform grid;
	private clJumper jumper;
	private clEnemyFactory enemyFactory;
	private clEnemyDispenser enemyDispenser;

	public void Init()
	{
		jumper = clGameRefs.pEngine.pScript.jumper;
		enemyFactory = clGameRefs.pEngine.pScript.enemyFactory;
		enemyDispenser = clGameRefs.pEngine.pScript.enemyDispenser;

		grid = new GameObject("nodes").transform;
		grid.parent = transform;
		grid.position = new Vector3(0.0f, 0.0f, startDistance);

		// Row 0 is the nearest row; the nodes are children of the grid, so moving it moves them.
		nodesArray = new clNode[cROWS * cCOLUMNS];
		for (int row = 0; row < cROWS; row++)
		{
			for (int col = 0; col < cCOLUMNS; col++)
			{
				GameObject newNode = new GameObject("node " + row + "_" + col);
				newNode.transform.parent = grid;
				newNode.transform.localPosition = new Vector3((col - cCOLUMNS / 2) * columnSpacing, 0.0f, row * rowSpacing);

				int index = GetNodeIndex(row, col);
				nodesArray[index] = newNode.AddComponent<clNode>();
				nodesArray[index].localId = index;
			}
		}

		enemiesOnRoad = 0;
		isRunning = true;
	}

	public void Process()
	{
		if (!isRunning)
			return;

		while (grid.position.z < jumper.transform.position.z + lookAheadDistance)
		{
			// The dispenser parses the whole current pattern and then loads the next one, so its
			// length is taken before the call.
			clPatternDefs.stStepperPattern[] lPattern = (enemyDispenser.mode == clEnemyDispenser.MODE_SEQUENCE) ? enemyDispenser.sequencePatternPointer : enemyDispenser.patternPointer;

			if (!enemyDispenser.EvaluateNextPatternReadyToLoad())
				break;

			grid.position += new Vector3(0.0f, 0.0f, (lPattern.Length + emptyRoadRows) * rowSpacing);
		}
	}

	public void Finish()
	{
		isRunning = false;
	}

	public int GetNodeIndex(int row, int col)
	{
		return row * cCOLUMNS + col;
	}

	public void PlaceEnemyAtNode(int enemyIndex, int nodeIndex, int paramB, int paramC)
	{
		enemyFactory.enemyArray[enemyIndex].StartEnemy(nodeIndex, paramB, paramC);
		enemiesOnRoad++;
	}

	public void NotifyEnemyHasBeenKilled(int enemyIndex)
	{
		enemiesOnRoad--;
	}

	public void DecrementEmptyRoad()
	{
		if (emptyRoadRows > 0)
			emptyRoadRows--;
	}
}
