/*
 * Maps a progress value, normally 0 to 1, onto easing curves built from integer powers. Ease picks
 * a curve by TweenType, and the two-part curves run one curve on each half of the range, halving
 * its output and raising the second half by 0.5.
 */
using System;

namespace Dranefen.General {
    public static class Tween {
        public static float EaseIn(float progress, int factor) {
            // Fast at first and slow at the end: for progress 0.5 and factor 2, value is -0.5, its
            // square is 0.25, and the result is 0.75.
            float value = progress - 1;
            return (float)((-Math.Abs(Power(value, factor))) + 1);
        }

        /// <summary>
        /// Multiplies value by itself exponent - 1 times, so Power(0.5, 3) gives 0.125, and any
        /// exponent of 1 or less returns value unchanged.
        /// </summary>
        private static float Power(float value, int exponent) {
            float result = value;
            for(int i = 0; i < exponent - 1; i++)
                result *= value;
            return result;
        }

        public static float EaseInOut(float progress, int factor) {

            // For factor 2, progress 0.25 gives EaseIn(0.5)/2 = 0.375, and progress 0.75 gives
            // EaseOut(0.5)/2 + 0.5 = 0.625.
            if(progress < 0.5f)
                return EaseIn(progress * 2, factor) / 2;
            else
                return (EaseOut((progress - 0.5f) * 2, factor) / 2) + 0.5f;
        }

        public static float EaseOut(float progress, int factor) {
            return Power(progress, factor);
        }

        public static float EaseOutIn(float progress, int factor) {
            if(progress < 0.5f)
                return EaseOut(progress * 2, factor) / 2;
            else
                return (EaseIn((progress - 0.5f) * 2, factor) / 2) + 0.5f;
        }

        public static float Ease(TweenType type, float progress, int factor) {
            switch(type) {
                case TweenType.EaseIn:
                    return EaseIn(progress, factor);
                case TweenType.EaseInOut:
                    return EaseInOut(progress, factor);
                case TweenType.EaseOut:
                    return EaseOut(progress, factor);
                case TweenType.EaseOutIn:
                    return EaseOutIn(progress, factor);
                case TweenType.Linear:
                    return progress;
                // None, Inherit and any unknown value all return 1, the end of the range.
                case TweenType.None:
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The later members reuse the values of EaseIn or EaseInOut, so Ease treats them exactly
        /// as those curves.
        /// </summary>
        public enum TweenType {
            None,
            Linear,
            EaseIn,
            EaseInOut,
            EaseOut,
            EaseOutIn,
            Inherit,
            OutQuad = EaseIn,
            EaseOutCubic = EaseIn,
            SmoothOut = EaseIn,
            OutElastic = EaseIn,
            Circular = EaseInOut,
            CurveIntersection3 = EaseInOut
        }
    }
}
