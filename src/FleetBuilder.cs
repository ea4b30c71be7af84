/*
 * Keeps a list of ship instances under this transform, grows or shrinks it to a requested count,
 * and scales each added ship by shipScale. The middle mouse button makes every ship shoot unless
 * input is ignored.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

using Game.Fleets;

public class FleetBuilder : MonoBehaviour 
{
	public Ship[] prefabs;
	public List<Ship> ships = new List<Ship>();
	public bool iganoreInput = true;
	public float shipScale = 0.5f;

	public void BuildFleet(int totalShips)
	{
		if (totalShips < ships.Count)
		{
			// Removes from the end so the indices still to visit stay valid.
			for (int i = ships.Count-1; i >= totalShips; i--) 
			{
				Destroy (ships [i].gameObject);
				ships.RemoveAt (i);
			}	
		}
		else
		{
			for (int i = ships.Count; i < totalShips; i++) 
			{
				AddShip (new Vector3(20,20));
			}	
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown (2) && !iganoreInput) 
		{
			foreach (Ship s in ships) 
			{
				s.Shoot ();
			}
		}
	}

	public void Clear()
	{
		for (int i = ships.Count-1; i >= 0; i--) 
		{
			Destroy (ships [i].gameObject);
			ships.RemoveAt (i);
		}
	}

	public void AddShip(Vector3 position)
	{
		Ship s = Instantiate (prefabs[0]);
		s.Init ();
		ships.Add (s);
		s.transform.parent = transform;
		// Positions are given unscaled: the default (20, 20) with shipScale 0.5 lands at (10, 10).
		s.transform.localPosition = position * shipScale;
		s.transform.localScale = new Vector3 (shipScale, shipScale, shipScale);
	}
}
