/*
 * Runs A* as a Unity coroutine over nodes whose heuristic, neighbours and step cost come from
 * caller delegates. The open set and the result path are static fields, so other scripts can read
 * them between frames. When the goal is reached, path becomes the predecessor chain from
 * reconstruct_path; if the open set empties first, path becomes an empty list. The coroutine
 * yields after every second expanded node.
 */
using System;
using System.Collections;
using Boo.Lang;

/*
This script is an C# implementation of
the Astar algorithm posted on the Wikipedia page:
http://en.wikipedia.org/wiki/A*
*/

public delegate float Heuristic(AstarNode current, AstarNode goal);
public delegate AstarNode[] Neighbourer(AstarNode node);
public delegate float Coster(AstarNode current, AstarNode neighbour);

public class Astar : UnityEngine.Object {

	[NonSerialized]
	public static List path = new List();
	
	[NonSerialized]
	public static Hash openset = new Hash();
	
	public static IEnumerator Ast(AstarNode start,AstarNode goal,Heuristic heuristic,Neighbourer neighbours,Coster cost) {
		Hash closedset = new Hash();
		
		openset = new Hash();
		openset.Add(start, start);
		
		Hash came_from = new Hash();
		
		Hash g_score = new Hash();
		g_score.Add(start, 0f);
		
		Hash f_score = new Hash();
		f_score.Add(start, (float)g_score[start] + heuristic(start, goal));
		
		// Linear scan for the open node with the lowest f score; on ties the first key met in
		// table order wins.
		AstarNode get_lowest()
		{
			float lowest = float.PositiveInfinity;
			AstarNode ret = null;
			
			foreach (object k in openset.Keys)
			{
				float score = (float)f_score[k];
				
				if (score < lowest)
				{
					lowest = score;
					ret = (AstarNode)k;
				}
			}
			return (AstarNode)openset[ret];
		}
		
		UnityEngine.Debug.Log(openset.Count);
		
		int cycleLength = 0;
		
		while (openset.Count > 0)
		{	
			AstarNode current = get_lowest();
			
			// This == is AstarNode's, which goes through Equals, so a subclass's tolerance decides
			// when the goal counts as reached.
			if (current == goal)
			{
				UnityEngine.Debug.Log("Path found");
				// The chain is keyed by the node that met the goal, not by goal itself.
				path = reconstruct_path(came_from, current);
				yield break;
			}
			
			openset.Remove(current);
			closedset.Add(current, current);
			
			AstarNode[] n = neighbours(current);
			
			for (int i = 0; i < n.Length; ++i)
			{			
				if (closedset.ContainsKey(n[i]))
				{
					continue;
				}
				
				float tentative_g_score = (float)g_score[current] + cost(current, n[i]);
				
				// A neighbour is recorded when it is new to the open set or reached more cheaply;
				// a node already open keeps its first stored instance as its value.
				if (!openset.ContainsKey(n[i]) || tentative_g_score < (float)g_score[n[i]])
				{
					came_from[n[i]] = current;
					g_score[n[i]] = tentative_g_score;
					f_score[n[i]] = (float)g_score[n[i]] + heuristic(n[i], goal);
					if (!openset.ContainsKey(n[i])) openset[n[i]] = n[i];
				}
			}
			
			++cycleLength;
			if (cycleLength > 1)
			{
				yield return null;
				cycleLength = 0;
			}
		}
		
		path = new List();
		
	}
	
	/// <summary>
	/// The list runs from the given node back to the first node with no predecessor, which is added
	/// last.
	/// </summary>
	public static List reconstruct_path(System.Collections.Hashtable came_from, AstarNode current_node)
	{
		AstarNode current = current_node;
		
		List total_path = new List();
		
		while (came_from.ContainsKey(current))
		{
			total_path.Add(current);
			current = came_from[current] as AstarNode;
		}
		
		total_path.Add(current);
		return total_path;
	}
}
