/*
 * Declares a per-pixel blending callback that takes input ARGB bytes and a factor and writes its
 * output ARGB through ref parameters.
 */
namespace Dranefen.Imaging
    {
    #region NameSpaces

    using System;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;

    using Dranefen.General;

    #endregion

    public delegate void BlendingHandler(Byte inputAlpha, Byte inputRed, Byte inputGreen, Byte inputBlue, ref Byte outputAlpha, ref Byte outputRed, ref Byte outputGreen, ref Byte outputBlue, Double factor);
    }
