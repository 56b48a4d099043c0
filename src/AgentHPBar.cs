/*
 * Draws a hit-point bar as a row of sprite segments, one per point, that together span one local
 * unit centred on this object. SetMaxHP builds the segments and must run before SetCurrentHP has
 * any effect. SetCurrentHP then shows the first hp segments and hides the rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AgentHPBar : MonoBehaviour
{
    public Sprite barBackground;
    public Sprite barSprite;
    private int maxHP;
    private GameObject[] barList;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void SetMaxHP(int maxHP)
    {
        List<GameObject> barList = new List<GameObject>();
        float width = barSprite.bounds.size.x;
        // Scaling by 1/width/maxHP makes each segment 1/maxHP local units wide. With maxHP 4, the
        // segment centres fall at -0.375, -0.125, 0.125 and 0.375.
        float scale = 1.0f / width / maxHP;
        float unitWidth = width * scale;
        this.maxHP = maxHP;

        // Segments from an earlier call are destroyed before the new set is built.
        if (this.barList != null)
        {
            foreach (GameObject old in this.barList)
            {
                Destroy(old);
            }
        }

        for (int i = 0; i < maxHP; i++)
        {
            // Calling this again replaces the old segments with new ones.
            GameObject go = new GameObject();
            go.AddComponent<SpriteRenderer>().sprite = barSprite;
            go.transform.SetParent(gameObject.transform);
            go.transform.localPosition = new Vector3(-0.5f + unitWidth / 2 + unitWidth * i, 0, 0);
            go.transform.localScale = new Vector3(scale, 1, 1);
            barList.Add(go);
        }

        this.barList = barList.ToArray();
    }

    public void SetCurrentHP(int hp)
    {
        if (barList == null)
        {
            return;
        }

        for (int i = 0; i < barList.Length; i++)
        {
            // An hp of 0 or less hides every segment, and an hp at or above the segment count
            // shows them all.
            if (i < hp)
            {
                barList[i].SetActive(true);
            }
            else
            {
                barList[i].SetActive(false);
            }
        }
    }
}
