/*
 * Serializable, mutable pairs, triples and quads of floats, with public fields and a ToString for
 * printing.
 */
using System;
using UnityEngine;

[Serializable]
public class Float2
{
    public float x, y;

    public Float2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Float2()
    { }

    /// <summary>
    /// Pads with a space on each side, so Float2(1.5f, 2) prints " (1.5, 2) ". The numbers follow
    /// the current culture's number format.
    /// </summary>
    public override string ToString()
    {
        return " (" + x + ", " + y + ") ";
    }
}

[Serializable]
public class Float3
{
    public float x, y, z;
    
    public Float3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public Float3() { }

    public override string ToString()
    {
        // Same format as Float2 with a third value, giving " (x, y, z) ".
        return " (" + x + ", " + y + ", " + z + ") ";
    }
}

[Serializable]
public class Float4
{
    public float x, y, z, w;
    
    public Float4(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public Float4() { }

    public override string ToString()
    {
        return " (" + x + ", " + y + ", " + z + ", " + w + ") ";
    }
}
