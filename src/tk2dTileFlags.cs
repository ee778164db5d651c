/*
 * Tile flag bits in the top byte, for flips on X and Y and a 90-degree rotation; they can be
 * combined.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
    None = 0,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}
