/*
 * Grid keeps a ROWS by COLS flag array cleared at Start. On each left click it sends
 * objectSelected to the closest object hit by a ray from the main camera. Coord is a row and
 * column pair with copy and equality helpers.
 */
using UnityEngine;

public class Grid : MonoBehaviour
{
	public GameObject selectedObj;

	public GameObject opponentObj;

	public bool[,] bGrid;

	private void Start()
	{
		bGrid = new bool[GridManager.ROWS, GridManager.COLS];
		for (int i = 0; i < GridManager.ROWS; i++)
		{
			for (int j = 0; j < GridManager.COLS; j++)
			{
				bGrid[i, j] = false;
			}
		}
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				hit.transform.SendMessage("objectSelected");
			}
		}
	}
}
public class Coord {
	public Coord(Coord coord)
	{
		Row = coord.Row;
		Col = coord.Col;
	}

	public Coord(int nRow, int nCol)
	{
		Row = nRow;
		Col = nCol;
	}

	public int Row { get; set; }

	public int Col { get; set; }

	/// <summary>
	/// Equal when both row and column match; compCoord must not be null.
	/// </summary>
	public bool CoordCompare(Coord compCoord)
	{
		bool result = false;
		if (Row == compCoord.Row && Col == compCoord.Col)
		{
			result = true;
		}
		return result;
	}

	public bool CoordCompare(int nRow, int nCol)
	{
		bool result = false;
		if (Row == nRow && Col == nCol)
		{
			result = true;
		}
		return result;
	}
}
