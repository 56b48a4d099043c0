/*
 * Stores a 2D position as two plain floats so it can be serialized.
 */
using UnityEngine;

[System.Serializable]
public class Vector2Serializer
{
    public Vector2Serializer()
    {
    }

    public Vector2Serializer(Vector2 v2)
    {
        Fill(v2);
    }

    public void Fill(Vector2 v2)
    {
        this.x = v2.x;
        this.y = v2.y;
    }

    /// <summary>
    /// Typed Vector3: reads give z 0, and writes drop z before Fill copies x and y.
    /// </summary>
    public Vector3 V2
    {
        get
        {
            return new Vector2(this.x, this.y);
        }
        set
        {
            Fill(value);
        }
    }

    public float x;

    public float y;
}
