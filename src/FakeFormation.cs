/*
 * Turns a text grid layout into positions and assigns them to ships in order. The text gives the
 * row and column counts, the row heights, the column widths, and then one line per row where ">"
 * tokens mark occupied cells.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Game.Fleets;

public class FakeFormation 
{
	const string SHIP_IN_THIS_POSITION_MARKER = ">";

	List<Vector3> positions = new List<Vector3>();

	public FakeFormation(string settings)
	{
		StringReader strmSettings = new StringReader(settings);

		int lines 		= int.Parse(strmSettings.ReadLine()); 
		int columns 	= int.Parse(strmSettings.ReadLine()); 
		float[] rowsHeight = strmSettings.ReadLine().Split (' ').Select (rh => float.Parse (rh, CultureInfo.InvariantCulture)).ToArray();
		float[] columnsWidth = strmSettings.ReadLine().Split (' ').Select (ri => float.Parse (ri, CultureInfo.InvariantCulture)).ToArray();

		float formationWidth = columnsWidth.Sum ();
		float formationHeight = rowsHeight.Sum ();
		// The grid is centered on the origin: y starts at half the total height and x at minus
		// half the width, so widths "2 2" start the columns at x = -2 and 0.
		float yStart = formationHeight * 0.5f;

		for (int i = 0; i < lines; i++) 
		{
			float xStart = -formationWidth * 0.5f;

			string line = strmSettings.ReadLine (); 
			string[] positionsInsideLine = line.Split (' ');

			for (int j = 0; j < columns; j++) 
			{

				if (positionsInsideLine[j] == SHIP_IN_THIS_POSITION_MARKER)
				{
					Vector3 position = new Vector2 (xStart, yStart);
					positions.Add (position);	
				}
					
				xStart += columnsWidth[j];
			}

			yStart -= rowsHeight[i];
		}
	}


	/// <summary>
	/// Ship i takes position i, so there must not be more ships than marked cells.
	/// </summary>
	public void OrganizeShips(List<Ship> ships)
	{
		for (int i = 0; i < ships.Count; i++) 
			ships[i].transform.localPosition = positions[i];
		
	}
}
