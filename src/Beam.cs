/*
 * Builds a camera-facing ribbon mesh along a list of points. PopulateMesh turns each point into a
 * pair of vertices offset to either side and joins consecutive pairs with two triangles.
 * ChangeMesh clears the MeshFilter's mesh and copies those shared arrays into it, so PopulateMesh
 * has to run before the assignment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class Beam : MonoBehaviour
{
	protected int dividers;
	protected List positions;
	
	protected Vector3[]	newVertices;
	protected Vector2[]	newUV;
	protected int[]		newTriangles;

	public Beam () {
		dividers = 100;
		
		newVertices = new Vector3[dividers * 2];
		newUV = new Vector2[dividers * 2];
		newTriangles = new int[(dividers - 1) * 2 * 3];
	}
	
	/// <summary>
	/// Passing null reuses the stored positions. With N points there are 2N vertices and 6(N−1)
	/// triangle indices, so 5 points give 10 vertices and 24 indices.
	/// </summary>
	public void PopulateMesh(List newPositions) {
		if (newPositions != null) {
			positions = newPositions;
			dividers = positions.Count;
			
			newVertices = new Vector3[dividers * 2];
			newUV = new Vector2[dividers * 2];
			newTriangles = new int[(dividers - 1) * 2 * 3];
			Debug.Log(newPositions);
		}
		if (positions == null) {
			Debug.Log("no positions");
			return;
		}
		if (dividers <= 1)
			{
			Debug.Log("not enough positions");
			return;
			}
		
		
		Vector3 beam = ((Vector3)positions[1]) - ((Vector3)positions[0]);
		beam = Quaternion.Euler(0,-90,0) * beam; 
		beam.Normalize();
		
		for (int index = 0; index != dividers; ++index) {
			Vector3 P = (Vector3)positions[index];
			
			
			// The last point has no next segment, so it keeps the sideways vector from the segment
			// before it.
			if (index < dividers-1){
				Vector3 Ca = (Camera.main.transform.position - P);
				Vector3 Ca_norm = Ca.normalized;
				
				// what next position do we need?
				Vector3 FP = ((Vector3)positions[index + 1]);
				Vector3 temp = FP - P;
				Vector3 Wa = temp.normalized;
				
				
				beam = Vector3.Cross(Wa, Ca_norm);
				beam.Normalize();
			}
			
			newVertices[index * 2 + 0] = P - beam;
			newVertices[index * 2 + 1] = P + beam;
			
			newUV[index * 2 + 0] = new Vector2(0, 0.5f);
			newUV[index * 2 + 1] = new Vector2(1, 0.5f);
		}
		
		// Segment k uses vertices 2k to 2k+3, so segment 0 gives triangles (2,1,0) and (1,2,3).
		for (int i = 1; i != dividers; ++i) {
			int index = i-1;
			newTriangles[0 + index * 6] = 2 + index * 2;
			newTriangles[1 + index * 6] = 1 + index * 2;
			newTriangles[2 + index * 6] = 0 + index * 2;
			
			newTriangles[3 + index * 6] = 1 + index * 2;
			newTriangles[4 + index * 6] = 2 + index * 2;
			newTriangles[5 + index * 6] = 3 + index * 2;
		}
	
	}

	// Use this for initialization
	public void Start () {
		Mesh mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
	}
	
	// Update is called once per frame
	public void Update ()
	{
	}
	
	
	public void ChangeMesh (object newPositions){
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		
		mesh.Clear();
		PopulateMesh ((List)newPositions);
		mesh.MarkDynamic();
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		
	}

}
