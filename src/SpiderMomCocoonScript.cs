/*
 * Shows cocoons one at a time in random order, each with a random sprite. Init hides them all and
 * lists every index as not yet shown. Init must run before SendCocoon; otherwise SendCocoon finds
 * the list empty and does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpiderMomCocoonScript : MonoBehaviour
{
    [System.Serializable]
    public class Cocoon
    {
        public GameObject target;
        public SpriteRenderer spriteRenderer;
        public bool activated;

        public Animator anim
        {
            get { return target.GetComponent<Animator>(); }
        }

        public void Activate(Sprite sprite)
        {
            spriteRenderer.sprite = sprite;
            target.SetActive(true);
            activated = true;
        }
    }

    public Cocoon[] cocoons;
    public Sprite[] agentCocoonSprite;

    List<int> notActivated = new List<int>();
    
    public void Init()
    {
        notActivated.Clear();
        for(int i = 0; i < cocoons.Length; i++)
        {
            Cocoon c = cocoons[i];
            c.target.SetActive(false);
            c.activated = false;
            notActivated.Add(i);
        }
    }

    public void SendCocoon()
    {
        if (notActivated.Count == 0) return;

        int n = notActivated[UnityEngine.Random.Range(0, notActivated.Count)];
        // Remove works by value, and the indices are unique, so this drops exactly the one drawn.
        notActivated.Remove(n);

        Cocoon c = cocoons[n];
        Sprite sprite = agentCocoonSprite[UnityEngine.Random.Range(0, agentCocoonSprite.Length)];

        c.Activate(sprite);
    }
    public int GetCurrentActivated()
    {
        // Example: 6 cocoons with 2 left gives 4 shown.
        return cocoons.Length - notActivated.Count;
    }
    void Update()
    {
        
    }
}
