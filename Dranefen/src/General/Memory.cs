/*
 * Exchanges pairs of values through ref parameters, clamps numbers into a range, and disposes
 * objects that may be null; the methods share no state.
 */
using System;

namespace Dranefen.General
{
   public static class Memory
   {
      public static void Swap<T>(ref T x, ref T y)
      {
         T temp = x;
         x = y;
         y = temp;
      }
      public static void Swap(ref int x, ref int y)
      {
         int temp = x;
         x = y;
         y = temp;
      }
      public static void Swap(ref byte x, ref byte y)
      {
         byte temp = x;
         x = y;
         y = temp;
      }
      public static void Swap(ref float x, ref float y)
      {
         float temp = x;
         x = y;
         y = temp;
      }
      public static void Swap(ref ComplexF x, ref ComplexF y)
      {
         ComplexF temp = x;
         x = y;
         y = temp;
      }

      /// <summary>
      /// Raises to lowerBound first, then caps at upperBound, so when lowerBound exceeds upperBound
      /// the result is upperBound: value 5 with bounds 10 and 0 gives 0.
      /// </summary>
      public static void NormalizeValue(ref float value, float lowerBound, float upperBound)
      {
         value = Math.Min(Math.Max(value, lowerBound), upperBound);
      }

      public static void NormalizeValue(ref double value, double lowerBound, double upperBound)
      {
         value = Math.Min(Math.Max(value, lowerBound), upperBound);
      }

      /// <summary>
      /// Clamps to 0..255 before the cast so nothing wraps: 300 gives 255, -5 gives 0.
      /// </summary>
      public static byte CropToByte(int value)
      {
         return (byte)Math.Min(Math.Max(value, 0), 255);
      }

      public static byte CropToByte(long value)
      {
         return (byte)Math.Min(Math.Max(value, 0), 255);     
      }
      
      /// <summary>
      /// The double is clamped first, then the cast drops the fraction: 12.7 gives 12.
      /// </summary>
      public static byte CropToByte(double value)
      {
         return (byte)Math.Min(Math.Max(value, 0), 255);     
      }


      /// <summary>
      /// Returns true only when the argument was non-null and Dispose was called on it.
      /// </summary>
      public static bool DisposeObject(IDisposable objectToDispose)
      {
         if (objectToDispose != null)
         {
            objectToDispose.Dispose();
            objectToDispose = null;
            return true;
         }
         return false;
      }
   }
}
