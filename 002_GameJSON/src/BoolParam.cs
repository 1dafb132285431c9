/*
 * Wraps one bool in a class, so every holder of the same Bool1 sees the same value.
 */
using System;
using System.Collections.Generic;

public class Bool1
{
    public bool x;
    public Bool1(bool x) { this.x = x; }
    public Bool1() { }
}
