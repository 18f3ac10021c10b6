/*
 * Paints every vertex of the attached mesh one colour; origCol keeps the undarkened colour so
 * ApplyDarkness always scales from it.
 */
using UnityEngine;

public class FlatRenderObject : BaseMonoBehaviour
{
	public Color32 col;
	private Color32 origCol;

	protected Color32 setCol; //Used internally
 	private Mesh mesh;

 	public virtual void Awake()
 	{
 		mesh = GetComponent<MeshFilter>().mesh;
 		origCol = col;
 		RefreshColour(col);
 	}

 	public void SetColour(Color32 newCol)
 	{
 		origCol = newCol;

 		RefreshColour(newCol);
 	}

	public void RefreshColour(Color32 col)
	{
		setCol = col;
		RefreshColour();
	}

	public void ApplyDarkness(float factor)
	{
		Color32 c = origCol;
		// Alpha is kept; a factor of 0.5 turns (200,100,50) into (100,50,25).
		c.r = (byte) (origCol.r * factor);
		c.g = (byte) (origCol.g * factor);
		c.b = (byte) (origCol.b * factor);

		RefreshColour(c);
	}

 	public void RefreshColour()
 	{
 		// A new array sized to the current vertex count is written on each call.
 		Color32[] newColors = new Color32[mesh.vertices.Length];
		for (int i = 0; i < newColors.Length; i++)
		{
			newColors[i] = setCol;
		}
 		mesh.colors32 = newColors;
 	}
 	
 	public void Reset()
 	{
 		RefreshColour();
 	}
}
