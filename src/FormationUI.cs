/*
 * Formation editor UI. It resizes the main fleet to a typed count, saves the ship positions and
 * sorting orders to text under Resources/Formations, reloads a file into the main fleet, and fills
 * preview fleets from lettered files.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using Game.Fleets;

public class FormationUI : MonoBehaviour 
{
	public InputField totalShips;
	public InputField saveFileName;
	public InputField previewName;
	public InputField loadFileName;
	public FleetBuilder main;
	public FleetBuilder[] previews;

	public void OnQuantityChanged() 
	{
		main.BuildFleet (int.Parse(totalShips.text));	
	}

	public void Save() 
	{
		// Files are grouped by the first three characters of the name, so "abc1" goes to folder
		// "abcX"; a name shorter than three characters makes Substring throw.
		string path = Application.dataPath + "/Resources/Formations/" + saveFileName.text.Substring (0, 3)+"X";

		if (!Directory.Exists (path))
			Directory.CreateDirectory (path);

		// The file is a single line: the ship count, then an x, y and sorting-order triple for
		// each ship, all space-separated.
		string data = main.ships.Count.ToString ();
		foreach (var s in main.ships) 
		{
			data += " " + s.transform.localPosition.x + " " + s.transform.localPosition.y + " " + s.GetComponentInChildren<SpriteRenderer>().sortingOrder;
		}

		File.WriteAllText(path + "/" + saveFileName.text+".txt", data);
	}

	public void Preview() 
	{
		string[] indexName = new string[]{"A","B","C","D","E","F","G","H","I","J"};
		for (int i = 0; i < previews.Length; i++) 
		{
			previews[i].Clear ();
			// Preview i reads "<name>X/<name>x<letter>.txt" with letters starting at A, so "abc"
			// gives "abcX/abcxB.txt" for the second preview; a preview whose file is missing stays
			// cleared.
			var path = Application.dataPath + "/Resources/Formations/" + previewName.text+"X/" + previewName.text + "x"+indexName[i]+".txt";
			if (File.Exists(path))
			{
				var data = File.ReadAllText(path);
				StringReader file = new StringReader(data);

				List<Vector3> positions = new List<Vector3>();
				string[] line = file.ReadLine().Split(' ');
				var ships = int.Parse(line[0]);
				for (int j = 0, k = 1; j < ships; j++) 
				{
					var x = float.Parse(line[k++]);
					var y = float.Parse(line[k++]);
					var sortingOrder = int.Parse(line[k++]);
					positions.Add(new Vector3(x, y));
				}

				foreach (Vector3 position in positions)
					previews[i].AddShip (position);
			}
		}
	}

	public void Load() 
	{
		// The main fleet is cleared even when the file does not exist.
		main.Clear ();
		var path = Application.dataPath + "/Resources/Formations/" + loadFileName.text.Substring (0, 3)+"X/"+loadFileName.text + ".txt";
		if (File.Exists(path))
		{
			var data = File.ReadAllText(path);
			StringReader file = new StringReader(data);

			List<Vector3> positions = new List<Vector3>();
			string[] line = file.ReadLine().Split(' ');
			var ships = int.Parse(line[0]);
			for (int i = 0, j = 1; i < ships; i++) 
			{
				var x = float.Parse(line[j++]);
				var y = float.Parse(line[j++]);
				var sortingOrder = int.Parse(line[j++]);

				positions.Add(new Vector3(x, y));
			}

			totalShips.text = line[0];

			// Saved positions are already scaled, so they are unscaled here before AddShip scales them.
			foreach (Vector3 position in positions)
				main.AddShip (position / main.shipScale);	
		}
	}
}
