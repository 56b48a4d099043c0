/*
 * Copies this sprite's sorting layer and order onto every listed renderer once at Start, so later
 * changes to the sprite are not passed on.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]

public class LayerSetter:MonoBehaviour{

	public List<Renderer> renderers;

	SpriteRenderer refRenderer{
		get{ return GetComponent<SpriteRenderer>(); }
	}

	void Start(){

		int sortId=refRenderer.sortingLayerID;
		int sortOrder=refRenderer.sortingOrder;


		foreach(Renderer renderer in renderers){

			renderer.sortingLayerID=sortId;
			renderer.sortingOrder=sortOrder;

		}
	
	}

	void Update(){
	
	}


}
