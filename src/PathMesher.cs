/*
 * Builds a flat ribbon mesh along a list of path points and can later trim its start. ChangeMesh
 * must run first: it gets or creates the MeshFilter's mesh and has PopulateMesh fill the vertex,
 * UV, normal, colour and triangle arrays with two vertices per point. It then uploads those
 * arrays. KillPosition uses the points kept from the last PopulateMesh, replaces the mesh's
 * triangles with a tail slice of the same triangle array, and returns the index where that slice
 * begins.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PathMesher : MonoBehaviour
{
    /// <summary>
    /// Number of path points. The 100-sized arrays below are only defaults, replaced on the first
    /// PopulateMesh call with a non-null list.
    /// </summary>
    protected int dividers = 100;
    protected Boo.Lang.List positions = new Boo.Lang.List();
    protected Boo.Lang.List velocities;

    protected Vector3[] newVertices = new Vector3[100 * 2 ];
    protected Vector2[] newUV = new Vector2[100 * 2];
    protected int[] newTriangles = new int[(100-1) * 2 * 3];
    protected Color[] newColours = new Color[100 * 2];
    protected Vector3[] newNormals = new Vector3[100 * 2];
    public Color mainColor;

    /// <summary>
    /// Sent to the shader as _Radius. Reduced by 1, it is also the distance threshold in
    /// KillPosition.
    /// </summary>
    public double radius = 10;

    protected Mesh mesh;

    public void PopulateMesh(Boo.Lang.List newPositions, Boo.Lang.List newVelocities)
    {
        // Null positions keep the previous points and arrays, so the mesh is rebuilt from the old
        // data.
        if(newPositions != null) {
            positions = newPositions;
            velocities = newVelocities;

            dividers = positions.Count;
            newVertices = new Vector3[dividers * 2];
            newUV = new Vector2[dividers * 2];
            newColours = new Color[dividers * 2];
            newTriangles = new int[Mathf.Max(dividers-1, 0) * 2 * 3];
            newNormals = new Vector3[dividers * 2];
        }

        if(positions == null) {
            return;
        }
        // With fewer than two points there is no segment to orient, so the arrays are left as they
        // are.
        if(dividers <= 1) {
            return;
        }
        var offset = (Vector3)positions[1] - (Vector3)positions[0];
        offset = Quaternion.Euler(0, -90, 0) * offset;
        offset.Normalize();
        
        for (int index = 0; index < dividers; index++) {
            var pos = (Vector3)positions[index];
            
            // Each point's half-width offset is the cross product of its forward direction with
            // up, scaled to 0.1. Example: forward (0,0,1) gives (-1,0,0), so the even vertex sits
            // 0.1 toward +x and the odd one 0.1 toward -x. The last point has no next point and
            // reuses the previous offset.
            if (index < (dividers - 1)) {
                var right = new Vector3(0,1,0);
                Vector3 forward = (Vector3)positions[index+1] - pos;
                Vector3 normalHor = forward.normalized;
                
                offset = Vector3.Cross(normalHor, right);
                offset.Normalize();
                offset = offset * 0.1f;
            }

            newVertices[index * 2] = pos - offset;
            newVertices[index * 2 + 1] = pos + offset;
            
            // U drops by 0.1 per point along the path, and V runs from 0 to 1 across it.
            newUV[index * 2] = new Vector2(-index * 0.1f, 0);
            newUV[index * 2 + 1] = new Vector2(-index * 0.1f, 1);
            
            newNormals[index * 2] = Vector3.up;
            newNormals[index * 2 + 1] = Vector3.up;
            
            newColours[index * 2] = mainColor;
            newColours[index * 2+1] = mainColor;
        }
        // Each segment i2 turns vertices 2·i2 to 2·i2+3 into two triangles, (0,1,2) and (3,2,1)
        // relative to that base. Segment 0 gives 0,1,2 and 3,2,1, and together the segments fill
        // all (dividers-1)·6 indices.
        for (int index = 1; index < dividers; index++) {
            var i2 = index - 1;

            newTriangles[0 + i2 * 6] = 0 + i2*2;
            newTriangles[1 + i2 * 6] = 1 + i2*2;
            newTriangles[2 + i2 * 6] = 2 + i2*2;
            
            newTriangles[3 + i2 * 6] = 3 + i2*2;
            newTriangles[4 + i2 * 6] = 2 + i2*2;
            newTriangles[5 + i2 * 6] = 1 + i2*2;
        }
    }

    public void Start()
    {
        renderer.material.SetFloat("_Radius", (float)radius);
    }

    public void Update()
    {
    }

    public void Hide()
    {
        renderer.active = false;
    }
    public void Show()
    {
        renderer.active = true;
    }

    public int KillPosition(Vector3 position)
    {
        // The position's x and z reach the shader's _Origin packed into a colour.
        renderer.material.SetColor("_Origin", new Color(position.x, 0, position.z, 1));
        
        var show = false;
        var startIndex = 0;
        var endIndex = 0;

        var index = 0;
        foreach(Vector3 rbPosition in positions) {
            // Copying each point's height makes this a horizontal-only distance.
            position.y = rbPosition.y;
            var distanceFromPath = Vector3.Distance(rbPosition, position);
            
            // Tracks the first run of consecutive points within radius - 1, and the loop stops at
            // the first point outside after that run. endIndex never falls below startIndex, so
            // the slice begins at endIndex·6, dropping the triangles of earlier segments. Example:
            // points 2 to 4 in range give a slice from 24 and a return of 4. With no point in
            // range, the triangles stay unchanged and 0 is returned.
            if(distanceFromPath < radius-1) {
                
                if(!show) {
                    show = true;
                    startIndex = index;
                    endIndex = index;
                }
                else {
                    
                    endIndex = index;
                }
            }else if(show) {
                show = false;
                mesh.triangles = (int[])Boo.Lang.Runtime.RuntimeServices.GetRange2(newTriangles, Mathf.Max(startIndex,endIndex)*6, newTriangles.Length);
                break;
            }
            index++;
        }
        // A run that reaches the last point is handled here, because the loop ends without meeting
        // a point outside it.
        if(show)
        {
            show = false;
            mesh.triangles = (int[])Boo.Lang.Runtime.RuntimeServices.GetRange2(newTriangles, Mathf.Max(startIndex,endIndex)*6, newTriangles.Length);
        }
        
        return endIndex;
    }

    public void ChangeMesh(object newPositions, object velocities)
    {
        mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
        if(mesh == null)
        {
            mesh = new Mesh();
            ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
        }
        // Clearing first avoids a mismatch between the new vertex count and the old triangle
        // indices.
        mesh.Clear();
        
        PopulateMesh((Boo.Lang.List)newPositions, (Boo.Lang.List)velocities);
        mesh.vertices = newVertices;
        mesh.normals = newNormals;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;
        mesh.colors = newColours;
    }

}
