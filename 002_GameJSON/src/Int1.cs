/*
 * Serializable wrapper for one int, so several holders can share and change the same value.
 */
using System;

[Serializable]
public class Int1
{
    public int x;
    public Int1(int x) { this.x = x; }
    public Int1() { }
}
