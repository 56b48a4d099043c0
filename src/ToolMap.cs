using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class ToolMapEdge : MonoBehaviour
{
	public string type;
	public ToolMapNode node1;
	public ToolMapNode node2;
	private SpriteRenderer renderer;
	void LateUpdate()
	{
		if (node1 == null || node2 == null)
		{
			if (renderer != null)
			{
				renderer.enabled = false;
			}
			return;
		}
		if (!Application.isPlaying)
		{

			// 計算連線的中心點位置
			this.transform.position = (node1.transform.position + node2.transform.position) / 2;

			// 計算連線與Z軸的夾角
			float distance = Vector3.Distance (node1.transform.position, node2.transform.position);
			if (distance > 0) {
				this.transform.rotation = Quaternion.LookRotation (node1.transform.position - node2.transform.position, Vector3.forward) * Quaternion.AngleAxis (90f, Vector3.right);
			}

			// 調整連線的大小（縮放比例）
			float scale = (node1.transform.position - node2.transform.position).magnitude / 8;
			this.transform.localScale = new Vector3 (scale, scale, scale);

			// 更新連線的貼圖
			if( renderer == null )
				renderer = GetComponent<SpriteRenderer>();
			if( renderer != null )
			{
				if( !node1.gameObject.activeInHierarchy || !node2.gameObject.activeInHierarchy)
				{
					renderer.enabled = false;
				}
				else
				{
					renderer.enabled = true;
				}
			}
		}
	}
	public static ToolMapEdge CreateEdge(ToolMapNode node1, ToolMapNode node2)
	{
		ToolMapRoot root = ToolMapGraph_Editor.GetMapRoot();
		GameObject obj = new GameObject("MapEdge");
		obj.transform.SetParent(root.transform);

		SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();

		ToolMapEdge edge = obj.AddComponent<ToolMapEdge>();
		edge.node1 = node1;
		edge.node2 = node2;
		edge.renderer = renderer;

		return edge;
	}
}

[System.Serializable]
public class ToolMapPassage_bloodPoint
{
	public bool use;
	public float height;
	public List<string> sprites;

	public ToolMapPassage_bloodPoint()
	{
		sprites = new List<string>();
	}
}


#region root

[ExecuteInEditMode]
public class ToolMapRoot : MonoBehaviour
{
	public bool showPassagePreb = true;
	private bool oldShowPassagePreb = true;

	void LateUpdate()
	{
		// 隱藏地點的GameObject
		if (!Application.isPlaying)
		{
			if (showPassagePreb)
			{
				if (!oldShowPassagePreb)
				{
					oldShowPassagePreb = showPassagePreb;
					ToolMapPassage[] passageList = this.GetComponentsInChildren<ToolMapPassage> ();
					foreach (ToolMapPassage map in passageList)
					{
						if (map.passageObject != null)
							map.passageObject.gameObject.SetActive (showPassagePreb);
					}
				}

			}
			else
			{
				if (oldShowPassagePreb)
				{
					oldShowPassagePreb = showPassagePreb;
					ToolMapPassage[] passageList = this.GetComponentsInChildren<ToolMapPassage> ();
					foreach (ToolMapPassage map in passageList)
					{
						if( map.passageObject != null )
							map.passageObject.gameObject.SetActive (showPassagePreb);
					}
				}
			}
		}
	}

	public void SaveMap()
	{
	}
	public void LoadMap()
	{
	}
}
#endregion

#region SefiraArea
[ExecuteInEditMode]
public class ToolMapSefiraArea : MonoBehaviour
{
	public string sefiraName;
	public int sub;

	void Awake()
	{
	}

	public static ToolMapSefiraArea AddSefiraArea (string name)
	{
		GameObject obj = new GameObject ("MapSefiraArea-" + name);
		ToolMapSefiraArea sefiraArea = obj.AddComponent<ToolMapSefiraArea> ();
		sefiraArea.sefiraName = name;

		ToolMapRoot root = ToolMapGraph_Editor.GetMapRoot ();
		obj.transform.SetParent (root.transform);

		return sefiraArea;
	}
}
#endregion
public class ToolMapGraph_Editor
{
	public static bool nodeCreation;

	public static ToolMapRoot GetMapRoot()
	{
		ToolMapRoot root = UnityEngine.Object.FindObjectOfType<ToolMapRoot>();
		if (root)
			return root;

		GameObject obj = new GameObject("ToolMapRoot");
		root = obj.AddComponent<ToolMapRoot>();
		return root;

	}
}
public class ToolMapGraph_NodeCreation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
public class ToolMapGraphLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
