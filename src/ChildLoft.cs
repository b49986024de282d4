using UnityEngine;

using AnimationKlamotte;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]

public class ChildLoft : UEditorBase {
    /// <summary>
    /// Lofts a surface between the baked curves of the children, in child order. If any child lacks
    /// a ChildBasedBezierCurve or a baked curve, the mesh is left unchanged.
    /// </summary>
    protected override void _Init () {
        Mesh tmpMesh = GetComponent<MeshFilter>().sharedMesh;
        if (tmpMesh == null) {
            tmpMesh = new Mesh();
            GetComponent<MeshFilter>().sharedMesh = tmpMesh;
        }
        
        int tmpVertexCount = 0;
        int tmpNumIndices = 0;
        
        // we want to connect the curve objects together, so we need to figure out how many polylines there are
        
        int curLength = 0;
        int prevLength = 0;

        for (int i = 0; i < _transform.childCount; i++) {
            Transform tmpChild = _transform.GetChild(i);
            if (tmpChild == null) {
                return;
            }
            if (tmpChild.GetComponent<ChildBasedBezierCurve>() == null) {
                return;
            }
            if (tmpChild.GetComponent<ChildBasedBezierCurve>().bakedCurve == null) {
                return;
            }
            
            PolyLine tmpCurPolyLine = tmpChild.GetComponent<ChildBasedBezierCurve>().bakedCurve;
            curLength = tmpCurPolyLine.Length;

            tmpVertexCount += curLength;
            
            if (i > 0) {
                // Triangle count per adjacent pair of curves: two per shared segment plus the
                // length difference. Lengths 5 and 7 give 8 + 2 = 10 triangles, or 30 indices.
                tmpNumIndices += (Mathf.Min(curLength, prevLength) - 1) * 2;
                tmpNumIndices += Mathf.Abs(curLength - prevLength);
            }
            
            prevLength = curLength;
        }
        
        Vector3[] vertices = new Vector3[tmpVertexCount];
        Vector2[] uv = new Vector2[tmpVertexCount];
        int[] indices = new int[tmpNumIndices * 3];
        
        
        PolyLine prevCurve = null;
        
        int outputIndex = 0;
        int indicesIndex = 0;

        // we can go line by line, because each one references the previous.
        for (int ol = 0; ol < _transform.childCount; ol++) {
            PolyLine curCurve = _transform.GetChild(ol).GetComponent<ChildBasedBezierCurve>().bakedCurve;
            
            for (int s = 0; s < curCurve.Length; s++) {
                // Mesh vertices are local, so the world-space curve points are mapped into this
                // object's space.
                vertices[outputIndex] = transform.worldToLocalMatrix.MultiplyPoint(new Vector3(curCurve[s][0], curCurve[s][1], curCurve[s][2]));
                // u runs from 0 to 1 across the curves, and v runs from 0 to 1 along each curve.
                uv[outputIndex] = new Vector2((float)ol / (_transform.childCount - 1), (float)s / (curCurve.Length - 1));

                // Each vertex after the first in a curve closes a quad with its predecessor and
                // with the previous curve. Corner b is the vertex at the same s in the previous
                // curve.
                if (ol > 0 && s > 0 && s < prevCurve.Length) {
                    indices[indicesIndex + 0] = outputIndex - prevCurve.Length - 1; // a
                    indices[indicesIndex + 1] = outputIndex - prevCurve.Length; // b
                    indices[indicesIndex + 2] = outputIndex - 1; // c
                    
                    indices[indicesIndex + 3] = outputIndex - prevCurve.Length; // b
                    indices[indicesIndex + 4] = outputIndex; // d
                    indices[indicesIndex + 5] = outputIndex - 1; // c
                    
                    indicesIndex += 6;
                } else if (ol > 0 && s > 0) {
                    // Past the previous curve's end, one triangle with its last point.
                    indices[indicesIndex + 0] = outputIndex - s - 1; // b
                    indices[indicesIndex + 1] = outputIndex; // d
                    indices[indicesIndex + 2] = outputIndex - 1; // c
                    indicesIndex += 3;
                }
                
                outputIndex++;
            }
            
            // Past this curve's end, each further point of the previous curve makes one triangle
            // with this curve's last point.
            for (int s = curCurve.Length; ol > 0 && s < prevCurve.Length; s++) {
                indices[indicesIndex + 0] = outputIndex - curCurve.Length - prevCurve.Length + s - 1; // a
                indices[indicesIndex + 1] = outputIndex - curCurve.Length - prevCurve.Length + s; // b
                indices[indicesIndex + 2] = outputIndex - 1; // c
                indicesIndex += 3;
            }
            
            prevCurve = curCurve;
    	}

        tmpMesh.vertices = vertices;
        tmpMesh.uv = uv;
        tmpMesh.triangles = indices;
        // Normals are computed after the triangles are set, because they depend on them.
        tmpMesh.RecalculateNormals();
    }
}
