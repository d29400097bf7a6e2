/*
 * Builds a flat ring mesh on the XZ plane, also in edit mode, with inner vertices coloured
 * innerColor and outer vertices outerColor. CreateCircleMesh places a pair of vertices at each of
 * segments+1 angles, joins each pair to the next with two triangles, and writes the arrays into
 * the MeshFilter's mesh, creating a mesh if none is present. UVCircle chooses whether U runs from
 * 0 to 1 around the ring or counts up by one per segment.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class CircleMesher : MonoBehaviour
{

	public double innerRadius;
	public double outerRadius;
	public double segments;
	public Color innerColor;
	public Color outerColor;
	public bool UVCircle;
	
	protected Vector3[] newVertices;
	protected Vector2[] newUV;
	protected int[] newTriangles;
	protected Color[] newColors;
	protected Vector3[] newNormals;
	
	public CircleMesher ()
	{
		innerRadius = 2.9;
		outerRadius = 3.1;
		segments = 50;
		innerColor = Color.red;
		outerColor = Color.blue;
	}
	
	// Use this for initialization
	public void Start ()
	{
		CreateCircleMesh();
	}
	
	
	public void Update ()
	{
	
	}
	
	public void CreateCircleMesh ()
	{
		double verts = segments + 1;
		newVertices = new Vector3[(int)(verts * 2)];
		newUV = new Vector2[(int)(verts * 2)];
		newTriangles = new int[(int)(verts * 2 * 3)];
		
		newColors = new Color[(int)(verts * 2)];
		Vector3 J = new Vector3(1,0,0);
		for (int I = 0; I != (int)verts; ++I){
			J = Quaternion.AngleAxis((float)(360 * I / segments), Vector3.up)
					* new Vector3(1, 0, 0);
			Vector3 inner = J * (float)innerRadius;
			Vector3 outer = J * (float)outerRadius;
			newVertices[I*2 + 0] = inner;
			newVertices[I*2 + 1] = outer;
			
			newTriangles[I * 6 + 0] = 0 + I * 2;
			newTriangles[I * 6 + 1] = 1 + I * 2;
			newTriangles[I * 6 + 2] = 2 + I * 2;
			newTriangles[I * 6 + 3] = 3 + I * 2;
			newTriangles[I * 6 + 4] = 2 + I * 2;
			newTriangles[I * 6 + 5] = 1 + I * 2;
			
			if (UVCircle){
				newUV[I*2 + 0] = new Vector2(I/(float)segments, 0);
				newUV[I*2 + 1] = new Vector2(I/(float)segments, 1);
			}
			else {
				newUV[I*2 + 0] = new Vector2(I, 0);
				newUV[I*2 + 1] = new Vector2(I, 1);	
			}
			
			newColors[I * 2 + 0] = innerColor;
			newColors[I * 2 + 1] = outerColor;
		}
		
		// baseTri and baseVert address the six index slots written by the last loop iteration,
		// which are replaced here by triangles joining the last pair back to vertices 0 and 1.
		double baseTri = (verts - 1) * 6;
		double baseVert = (verts - 1) * 2;
		newTriangles[(int)(baseTri + 0)] = (int)(0 + baseVert);
		newTriangles[(int)(baseTri + 1)] = (int)(1 + baseVert);
		newTriangles[(int)(baseTri + 2)] = 0;
		newTriangles[(int)(baseTri + 3)] = 1;
		newTriangles[(int)(baseTri + 4)] = 0;
		newTriangles[(int)(baseTri + 5)] = (int)(1 + baseVert);
		
		Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		if (mesh == null){
			mesh = new Mesh();
			((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
		}
		
		mesh.Clear();
		mesh.vertices = newVertices;
		mesh.triangles = newTriangles;
		mesh.uv = newUV;
		mesh.colors = newColors;
	}

}
