/*
 * Pins each child transform to a skinned mesh vertex. Every frame, in edit mode too, the mesh is
 * baked into a temporary copy, child n takes vertex n, and the copy is destroyed.
 */
using UnityEngine;
[ExecuteInEditMode ()]
public class Puppet2D_Bakedmesh : MonoBehaviour
{
    public SkinnedMeshRenderer skin;

    void Start()
    {
        skin = transform.GetComponent<SkinnedMeshRenderer>();
    }
	void Update ()
	{
	    if (skin)
	    {
	        Mesh tmpMesh = new Mesh();
	        skin.BakeMesh(tmpMesh);

	        int i = 0;

	        // Child order must follow vertex order, and there must be no more children than
	        // vertices.
	        foreach (Transform j in transform)
	        {
	            // A vertex whose x is NaN is skipped, leaving that child where it was.
	            if (!float.IsNaN(tmpMesh.vertices[i].x))
	            {
	                j.localPosition = tmpMesh.vertices[i];
	            }
	            else
	            {
	                Debug.LogWarning("vertex " + i + " is corrupted");
	            }

	            i++;
	        }

	        DestroyImmediate(tmpMesh);
	    }
	}
}
