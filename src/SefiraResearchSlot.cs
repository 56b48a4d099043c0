/*
 * Serializable holder so that a research slot's index, texts, root object and icon, texture and
 * frame images can be assigned in the Unity inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SefiraResearchSlot
{
	public int index;
	public string name = string.Empty;
	public string desc = string.Empty;
	public GameObject RootObject;
	public Image	Icon;
	public Image	Texture;
	public Image	Frame;
	
    public void OnPicked()
    {

    }
    
    public void OnDePicked()
    {
		
    }
}
