using UnityEngine;

/// <summary>
/// Paints per-vertex colours onto this object's mesh by which x–z quadrant each vertex lies in.
/// </summary>
public class TileVertexColors : MonoBehaviour 
{
	public Color _UpperLeftColor;
	public Color _UpperRightColor;
	public Color _LowerLeftColor;
	public Color _LowerRightColor;

	/// <summary>
	/// Reading MeshFilter.mesh gives this object its own mesh instance, so other objects sharing
	/// the mesh keep their colours.
	/// </summary>
	void Start()
	{
		//get the mesh from the filter
        Mesh m = GetComponent<MeshFilter>().mesh;

        //create new array of colors for each vertex 
        Vector3[] verts = m.vertices;
        // One colour per vertex, since Mesh.colors must have the same length as the vertex array.
        Color[] newColors = new Color[verts.Length];

        for (int i = 0; i < verts.Length;i++)
        {
	        // A vertex exactly on x = 0 counts as right and one on z = 0 as lower, so a centre
	        // vertex takes the lower-right colour.
	        if(verts[i].x < 0)
	        {
		        if(verts[i].z > 0)
		        {
			        newColors[i] = _UpperLeftColor;
		        }
		        else
		        {
			        newColors[i] = _LowerLeftColor;
		        }
	        }
	        else
	        {
		        if(verts[i].z > 0)
		        {
			        newColors[i] = _UpperRightColor;
		        }
		        else
		        {
			        newColors[i] = _LowerRightColor;
		        }
	        }
        }
        
        //assign color array to the mesh
        m.colors = newColors;
	}
	
	/// <summary>
	/// Same quadrant mapping as Start with caller-given colours; the public colour fields are left
	/// unchanged.
	/// </summary>
	public void SetColors(Color upperLeftColor, Color upperRightColor, Color lowerLeftColor, Color lowerRightColor)
	{
		//get the mesh from the filter
        Mesh m = GetComponent<MeshFilter>().mesh;
        
        //create new array of colors for each vertex 
        Vector3[] verts = m.vertices;
        Color[] newColors = new Color[verts.Length];
        
        for (int i = 0; i < verts.Length;i++)
        {
	        if(verts[i].x < 0)
	        {
		        if(verts[i].z > 0)
		        {
			        newColors[i] = upperLeftColor;
		        }
		        else
		        {
			        newColors[i] = lowerLeftColor;
		        }
	        }
	        else
	        {
		        if(verts[i].z > 0)
		        {
			        newColors[i] = upperRightColor;
		        }
		        else
		        {
			        newColors[i] = lowerRightColor;
		        }
	        }
        }
        
        //assign color array to the mesh
        m.colors = newColors;
	}
}
