/*
 * Names the three coordinate axes with fixed values 0, 1 and 2.
 */
using System;
[Serializable]
public enum ConstraintAxis
{
    X = 0,
    Y = 1,
    Z = 2
}
