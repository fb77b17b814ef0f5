/*
 * Per-pixel blend functions for 17 blend modes, each taking a source pixel's ARGB bytes by value
 * and the destination pixel's ARGB bytes by ref, and overwriting the destination with the result.
 * Every mode is exposed as a lazily created, cached BlendingParameters that wraps its blender
 * method with a 0 argument, and FromMode picks one by enum value. Apart from Dissolve, each
 * blender first computes a per-channel mixed colour into dR/dG/dB and then calls AlphaBlender.
 * AlphaBlender weighs that mix against the raw source colour by destination alpha and merges the
 * two alphas. The Hue, Saturation, Color and Luminosity modes convert both pixels to HSV through
 * ImagingHelpers and rebuild RGB from a mix of their components.
 */
using System;
using System.Linq;

namespace Dranefen.Imaging
{
    public static class PhotoshopBlenders
    {

        /// <summary>
        /// Cache for each mode's BlendingParameters, null until its property is first read; after
        /// that, the property returns the same instance on every call.
        /// </summary>
        private static BlendingParameters _Dissolve = null;
        private static BlendingParameters _Multiply = null;
        private static BlendingParameters _Darken = null;
        private static BlendingParameters _Screen = null;
        private static BlendingParameters _Lighten = null;
        private static BlendingParameters _HardLight = null;
        private static BlendingParameters _Difference = null;
        private static BlendingParameters _PinLight = null;
        private static BlendingParameters _Overlay = null;
        private static BlendingParameters _Exclusion = null;
        private static BlendingParameters _SoftLight = null;
        private static BlendingParameters _ColorBurn = null;
        private static BlendingParameters _ColorDodge = null;
        private static BlendingParameters _Hue = null;
        private static BlendingParameters _Saturation = null;
        private static BlendingParameters _Color = null;
        private static BlendingParameters _Luminosity = null;

        /// <summary>
        /// Shared generator, seeded from the tick count, read only by DissolveBlender. Every
        /// dissolve call draws from this one sequence.
        /// </summary>
        private static Random _rnd = new Random(Environment.TickCount);

        /// <summary>
        /// Each value has a matching case in FromMode and a matching static property below.
        /// </summary>
        public enum BlendMode
        {
            Dissolve, Multiply, Darken, Screen, Lighten, HardLight, Difference, PinLight, Overlay, 
            Exclusion, SoftLight,ColorBurn, ColorDodge, Hue, Saturation, Color, Luminosity
        }

        /// <summary>
        /// Maps a mode to its cached parameters by reading the matching property, so asking for a
        /// mode also creates its cache entry. A value outside the declared members, such as an int
        /// cast to BlendMode, falls through the switch and yields null.
        /// </summary>
        public static BlendingParameters FromMode(BlendMode mode)
        {
            switch (mode)
            {
                case BlendMode.Dissolve:
                    return Dissolve;
                case BlendMode.Multiply:
                    return Multiply;
                case BlendMode.Darken :
                    return Darken;
                case BlendMode.Screen :
                    return Screen;
                case BlendMode.Lighten :
                    return Lighten;
                case BlendMode.HardLight :
                    return HardLight;
                case BlendMode.Difference :
                    return Difference;
                case BlendMode.PinLight :
                    return PinLight;
                case BlendMode.Overlay :
                    return Overlay;
                case  BlendMode.Exclusion :
                    return Exclusion;
                case BlendMode.SoftLight :
                    return SoftLight;
                case BlendMode.ColorBurn :
                    return ColorBurn;
                case BlendMode.ColorDodge :
                    return ColorDodge;
                case BlendMode.Hue :
                    return Hue;
                case BlendMode.Saturation :
                    return Saturation;
                case BlendMode.Color :
                    return Color;
                case BlendMode.Luminosity :
                    return Luminosity;
            }
            // Reached only for values with no case above, so callers must be ready for null.
            return null;
        }

        /// <summary>
        /// Linear interpolation of c1 toward c2 by weight a2/255, truncated to a byte. With a2 = 0
        /// the result is c1, and with a2 = 255 it is c2. For example, c1 = 200, c2 = 100, a2 = 51
        /// gives 200*0.8 + 100*0.2 = 180.
        /// </summary>
        private static byte Multiplier(byte c1, byte c2, byte a2)
        {
           return (byte) ((c1*(1 - a2/255f))+(c2*(a2/255f)));
        }

        /// <summary>
        /// Called by every blender except Dissolve, after dR/dG/dB already hold the mode's mixed
        /// colour. Where the destination is opaque, the mixed colour is kept. Where it is
        /// transparent, the raw source colour shows through instead.
        /// </summary>
        private static void AlphaBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB)
        {
            // The colour channels must be computed before dA is overwritten on the last line,
            // because all three use the old destination alpha as their weight.
            dR = Multiplier(sR, dR, dA);
            dG = Multiplier(sG, dG, dA);
            dB = Multiplier(sB, dB, dA);
            // Combines the alphas as 1 - (1-sA)(1-dA) in integer maths, so the result is never
            // below either input. For example, sA = dA = 128 gives 255 - (127*127)/255 = 255 - 63
            // = 192.
            dA = (byte)(255 - (((255 - sA) * (255 - dA)) / 255));
        }

        /// <summary>
        /// Each mode property follows this pattern: it builds the parameters object the first time
        /// it is read and returns the cached one afterwards.
        /// </summary>
        public static BlendingParameters Dissolve
        {
            get
            {
                if (_Dissolve == null)
                    _Dissolve = new BlendingParameters(DissolveBlender, 0);
                return _Dissolve;
            }
        }
        /// <summary>
        /// Chooses per pixel, not per channel, between keeping the destination colour and taking
        /// the source colour. It does not call AlphaBlender.
        /// </summary>
        public static void DissolveBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
        {
            // Uniform value in [0, 255). When it is below dA, the destination is kept, so a
            // destination with dA = 255 is always kept and one with dA = 0 is always replaced. In
            // between, the chance of keeping it is dA/255.
            double val = (_rnd.NextDouble() * 255);

            // All three channels compare against the same val, so a pixel is either kept or
            // replaced as a whole.
            dR = val < dA ? dR : sR;
            dG = val < dA ? dG : sG;
            dB = val < dA ? dB : sB;
            // The output alpha is taken straight from the source, unlike the alpha union in
            // AlphaBlender.
            dA = sA;
        }

        public static BlendingParameters Multiply
        {
            get
            {
                if (_Multiply == null)
                    _Multiply = new BlendingParameters(MultiplyBlender, 0);
                return _Multiply;
            }
        }
        /// <summary>
        /// Per channel, the result is s*d/255, clamped to 0..255. For example, sR = 128 and dR =
        /// 200 gives 128/255*200 = 100.39, truncated to 100. Black in either input yields 0, and
        /// white in the source leaves the destination unchanged.
        /// </summary>
        public static void MultiplyBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
        {
            // The red channel divides the source into a local first, while green and blue compute
            // the same product inline.
            float mw = (((float)sR) / 0xff);
            dR = (byte)Math.Max(Math.Min(mw*dR / 0xff * 0xff, 0xff), 0);
            dG = (byte)Math.Max(Math.Min(((float)sG / 0xff) * dG / 0xff * 0xff, 0xff), 0);
            dB = (byte)Math.Max(Math.Min(((float)sB / 0xff) * dB / 0xff * 0xff, 0xff), 0);

            AlphaBlender(sA, sR, sG,sB,ref dA, ref dR, ref dG, ref dB);
        }


            

            public static BlendingParameters Darken
        {
            get
            {
                if (_Darken == null)
                    _Darken = new BlendingParameters(DarkenBlender, 0);
                return _Darken;
            }
        }
            /// <summary>
            /// Per channel, the smaller of source and destination is kept. Lighten below does the
            /// same with the larger.
            /// </summary>
            public static void DarkenBlender(byte sA, byte sR,byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                dR = sR < dR ? sR : dR;
                dG = sG < dG ? sG : dG;
                dB = sB < dB ? sB : dB;
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Screen
        {
            get
            {
                if (_Screen == null)
                    _Screen = new BlendingParameters(ScreenBlender, 0);
                return _Screen;
            }
        }
            /// <summary>
            /// Per channel, the result is 255 - (255-s)(255-d)/255, which is never darker than
            /// either input. For example, s = d = 128 gives 255 - 63.25 = 191.75, truncated to 191.
            /// </summary>
            public static void ScreenBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                dR = (byte)Math.Max(Math.Min(255f-((255 - sR) / 255f) * ((255 - dR) / 255f) * 255f, 0xff), 0);
                dG = (byte)Math.Max(Math.Min( 255f - ((255 - sG)/255f) * ((255 - dG)/255f) * 255f , 0xff), 0);
                dB = (byte)Math.Max(Math.Min(255f - ((255 - sB) / 255f) * ((255 - dB) / 255f) * 255f, 0xff), 0);
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Lighten
        {
            get
            {
                if (_Lighten == null)
                    _Lighten = new BlendingParameters(LightenBlender, 0);
                return _Lighten;
            }
        }
            public static void LightenBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                dR = sR > dR ? sR : dR;
                dG = sG > dG ? sG : dG;
                dB = sB > dB ? sB : dB;
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters HardLight
        {
            get
            {
                if (_HardLight == null)
                    _HardLight = new BlendingParameters(HardLightBlender, 0);
                return _HardLight;
            }
        }
            public static void HardLightBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // The branch depends on the source channel. Below 128 the result is 2*s*d/255, so
                // s = 64, d = 200 gives 100. From 128 up it is 255 - 2*(255-s)(255-d)/255, so s =
                // 192, d = 100 gives 255 - 76.6 = 178. The clamp keeps both results in byte range.
                dR = sR < 128 ? (byte)Math.Max( Math.Min(((float)sR/0xff)*((float)dR/0xff)*0xff*2, 0xff), 0) :
                    (byte)Math.Max(Math.Min(255f - ((255 - sR) / 255f) * ((255 - dR) / 255f) * 255f * 2, 0xff), 0);
                dG = sG < 128 ? (byte)Math.Max(Math.Min(sG / 255f * dG / 255f * 255f * 2, 0xff), 0) :
                    (byte)Math.Max(Math.Min(255f - ((255 - sG) / 255f) * ((255 - dG) / 255f) * 255f * 2, 0xff), 0);
                dB = sB < 128 ? (byte)Math.Max(Math.Min(sB / 255f * dB / 255f * 255f * 2, 0xff), 0) :
                    (byte)Math.Max(Math.Min(255f - ((255 - sB) / 255f) * ((255 - dB) / 255f) * 255f * 2, 0xff), 0);
                
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            
        public static BlendingParameters Difference
        {
            get
            {
                if (_Difference == null)
                    _Difference = new BlendingParameters(DifferenceBlender, 0);
                return _Difference;
            }
        }
        public static void DifferenceBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
        {
            // The larger value is always subtracted from the smaller-or-equal one, so the byte
            // result is the absolute difference and cannot wrap below zero.
            dR = (byte)(sR > dR ? sR - dR : dR - sR);

            dG = (byte)(sG > dG ? sG - dG : dG - sG);
            dB = (byte)(sB > dB ? sB - dB : dB - sB);

            AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
        }

            public static BlendingParameters PinLight
        {
            get
            {
                if (_PinLight == null)
                    _PinLight = new BlendingParameters(PinLightBlender, 0);
                return _PinLight;
            }
        }
            public static void PinLightBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // The branch depends on the destination channel. A destination below 128 keeps the
                // smaller of the two values, and from 128 up it keeps the larger. For example, d =
                // 100, s = 60 gives 60, and d = 200, s = 60 gives 200.
                dR = dR < 128 ? (sR > dR ? dR : sR) : (sR < dR ? dR : sR);
                dG = dG < 128 ? (sG > dG ? dG : sG) : (sG < dG ? dG : sG);
                dB = dB < 128 ? (sB > dB ? dB : sB) : (sB < dB ? dB : sB);

                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Overlay
        {
            get
            {
                if (_Overlay == null)
                    _Overlay = new BlendingParameters(OverlayBlender, 0);
                return _Overlay;
            }
        }
            public static void OverlayBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // This formula branches on the source channel. Below 128 it is 2*s*d/255, and from
                // 128 up it is 255 - 2*(255-s)(255-d)/255, clamped to 0..255.
                dR = sR < 128 ? (byte)Math.Max(Math.Min(((float)sR / 0xff) * ((float)dR / 0xff) * 0xff * 2, 0xff), 0) :
                    (byte)Math.Max(Math.Min(255f - ((255 - sR) / 255f) * ((255 - dR) / 255f) * 255f * 2, 0xff), 0);
                dG = sG < 128 ? (byte)Math.Max(Math.Min(sG / 255f * dG / 255f * 255f * 2, 0xff), 0) :
                    (byte)Math.Max(Math.Min(255f - ((255 - sG) / 255f) * ((255 - dG) / 255f) * 255f * 2, 0xff), 0);
                dB = sB < 128 ? (byte)Math.Max(Math.Min(sB / 255f * dB / 255f * 255f * 2, 0xff), 0) :
                    (byte)Math.Max(Math.Min(255f - ((255 - sB) / 255f) * ((255 - dB) / 255f) * 255f * 2, 0xff), 0);
                
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Exclusion
        {
            get
            {
                if (_Exclusion == null)
                    _Exclusion = new BlendingParameters(ExclusionBlender, 0);
                return _Exclusion;
            }
        }
            public static void ExclusionBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // s + d - 2sd/255 stays within 0..255 for byte inputs, so no clamp is applied
                // before the cast. For example, s = 200, d = 100 gives 300 - 156.9 = 143.1,
                // truncated to 143. A black source leaves the destination unchanged, and a white
                // source inverts it.
                dR = (byte)(dR + sR - (2 * ((dR * sR) / 255.0f)));
                dG = (byte)(dG + sG - (2 * ((dG * sG) / 255.0f)));
                dB = (byte)(dB + sB - (2 * ((dB * sB) / 255.0f)));

                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters SoftLight
        {
            get
            {
                if (_SoftLight == null)
                    _SoftLight = new BlendingParameters(SoftLightBlender, 0);
                return _SoftLight;
            }
        }
            public static void SoftLightBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // The result is multiply + (s/255)*(screen - multiply), so it slides from the
                // multiply result toward the screen result as the source channel brightens. For
                // example, s = d = 128 gives a multiply value of 64.25 and a screen value of
                // 191.75, so the result is 64.25 + 0.502*127.5 = 128.25, truncated to 128.
                dR = (byte)Math.Max(Math.Min(((sR * dR) / 255f) + sR * ((255 - ((255 - sR) * (255 - dR) / 255f)) - ((sR * dR) / 255f)) / 255f, 0xff), 0);
                dG = (byte)Math.Max(Math.Min(((sG * dG) / 255f) + sG * ((255 - ((255 - sG) * (255 - dG) / 255f)) - ((sG * dG) / 255f)) / 255f, 0xff), 0);
                dB = (byte)Math.Max(Math.Min(((sB * dB) / 255f) + sB * ((255 - ((255 - sB) * (255 - dB) / 255f)) - ((sB * dB) / 255f)) / 255f, 0xff), 0);

                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters ColorBurn
        {
            get
            {
                if (_ColorBurn == null)
                    _ColorBurn = new BlendingParameters(ColorBurnBlender, 0);
                return _ColorBurn;
            }
        }
            public static void ColorBurnBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // A zero destination short-circuits to 0, which also keeps the division below from
                // dividing by zero. Otherwise the result is 255 - (255-s)*255/d in integer
                // division, clamped. For example, s = 200, d = 100 gives 255 - 14025/100 = 255 -
                // 140 = 115.
                dR = dR == 0 ? (byte)0 : (byte)Math.Max(Math.Min(255 - ((255 - sR) * 255 / dR), 255), 0);
                dG = dG == 0 ? (byte)0 : (byte)Math.Max(Math.Min(255 - ((255 - sG) * 255 / dG), 255), 0);
                dB = dB == 0 ? (byte)0 : (byte)Math.Max(Math.Min(255 - ((255 - sB) * 255 / dB), 255), 0);

                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters ColorDodge
        {
            get
            {
                if (_ColorDodge == null)
                    _ColorDodge = new BlendingParameters(ColorDodgeBlender, 0);
                return _ColorDodge;
            }
        }
            public static void ColorDodgeBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                // A destination of 255 short-circuits to 255, which keeps 255-d from being zero.
                // Otherwise the result is s*255/(255-d) in integer division, clamped to 255. For
                // example, s = 50, d = 155 gives 12750/100 = 127, while s = 100, d = 155 reaches
                // 255.
                dR = dR == 0xff ? (byte)0xff : (byte)Math.Max(Math.Min(sR * 255 / (255 - dR), 255), 0);
                dG = dG == 0xff ? (byte)0xff : (byte) Math.Max(Math.Min( sG * 255 / (255 - dG),255),0);
                dB = dB == 0xff ? (byte)0xff : (byte) Math.Max(Math.Min( sB * 255 / (255 - dB),255),0);

                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Hue
            {
                get
                {
                    if (_Hue == null)
                        _Hue = new BlendingParameters(HueBlender, 0);
                    return _Hue;
                }
            }
            /// <summary>
            /// Both pixels are converted to HSV, and the new destination colour is built from the
            /// destination hue combined with the source saturation and value.
            /// </summary>
            public static void HueBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                double sHue = 0;
                double sSaturation = 0;
                double sValue = 0;
                double dHue = 0;
                double dSaturation = 0;
                double dValue = 0;

                ImagingHelpers.RGBtoHSV(sR, sG, sB, ref sHue, ref sSaturation, ref sValue);
                ImagingHelpers.RGBtoHSV(dR, dG, dB, ref dHue, ref dSaturation, ref dValue);
                ImagingHelpers.HSVtoRGB(dHue, sSaturation, sValue, ref dR, ref dG, ref dB);
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Saturation
            {
                get
                {
                    if (_Saturation == null)
                        _Saturation = new BlendingParameters(SaturationBlender, 0);
                    return _Saturation;
                }
            }
            public static void SaturationBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                double sHue = 0;
                double sSaturation = 0;
                double sValue = 0;
                double dHue = 0;
                double dSaturation = 0;
                double dValue = 0;

                ImagingHelpers.RGBtoHSV(sR, sG, sB, ref sHue, ref sSaturation, ref sValue);
                ImagingHelpers.RGBtoHSV(dR, dG, dB, ref dHue, ref dSaturation, ref dValue);
                // The new colour takes the source hue and value with the destination saturation.
                ImagingHelpers.HSVtoRGB(sHue, dSaturation, sValue, ref dR, ref dG, ref dB);
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Color
            {
                get
                {
                    if (_Color == null)
                        _Color = new BlendingParameters(ColorBlender, 0);
                    return _Color;
                }
            }
            public static void ColorBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                double sHue = 0;
                double sSaturation = 0;
                double sValue = 0;
                double dHue = 0;
                double dSaturation = 0;
                double dValue = 0;

                ImagingHelpers.RGBtoHSV(sR, sG, sB, ref sHue, ref sSaturation, ref sValue);
                ImagingHelpers.RGBtoHSV(dR, dG, dB, ref dHue, ref dSaturation, ref dValue);
                // The new colour keeps the destination hue and saturation but takes the source
                // value.
                ImagingHelpers.HSVtoRGB(dHue, dSaturation, sValue, ref dR, ref dG, ref dB);
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }

            public static BlendingParameters Luminosity
            {
                get
                {
                    if (_Luminosity == null)
                        _Luminosity = new BlendingParameters(LuminosityBlender, 0);
                    return _Luminosity;
                }
            }
            public static void LuminosityBlender(byte sA, byte sR, byte sG, byte sB, ref byte dA, ref byte dR, ref byte dG, ref byte dB, double factor)
            {
                double sHue = 0;
                double sSaturation = 0;
                double sValue = 0;
                double dHue = 0;
                double dSaturation = 0;
                double dValue = 0;

                ImagingHelpers.RGBtoHSV(sR, sG, sB, ref sHue, ref sSaturation, ref sValue);
                ImagingHelpers.RGBtoHSV(dR, dG, dB, ref dHue, ref dSaturation, ref dValue);
                // The new colour takes the source hue and saturation with the destination value.
                // The result then passes through AlphaBlender like the other modes.
                ImagingHelpers.HSVtoRGB(sHue, sSaturation, dValue, ref dR, ref dG, ref dB);
                AlphaBlender(sA, sR, sG, sB, ref dA, ref dR, ref dG, ref dB);
            }
    }//class
}
