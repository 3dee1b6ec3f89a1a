/*
 * Combinable flip and rotation bits at positions 24 to 26.
 */
using System;
using UnityEngine;

[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 1 << 24,
    FlipY = 1 << 25,
    Rot90 = 1 << 26
}
