/*
 * Single-precision complex number with the four arithmetic operators and a modulus.
 */
using System;

namespace Dranefen.General
{
	// Float precision complex number.
	public struct ComplexF 
	{
		public float Real;
		public float Imaginary;

		public ComplexF(float real, float imaginary)
		{
			this.Real = real;
			this.Imaginary = imaginary;
		}

		public static ComplexF operator +(ComplexF c1, ComplexF c2)
		{
			return new ComplexF(c1.Real+c2.Real, c1.Imaginary+c2.Imaginary);
		}

		public static ComplexF operator -(ComplexF c1, ComplexF c2)
		{
			return new ComplexF(c1.Real-c2.Real, c1.Imaginary-c2.Imaginary);
		}

		public static ComplexF operator *(ComplexF c1, ComplexF c2)
		{
            // Warning: too many useless real-number operations, but the structure is pretty understandable.
			return new ComplexF((c1.Real*c2.Real)-(c1.Imaginary*c2.Imaginary), (c1.Real*c2.Imaginary)+(c1.Imaginary*c2.Real));
		}

		public static ComplexF operator /(ComplexF c1, ComplexF c2)
		{
			// Divides by multiplying by the divisor's conjugate: for (1+2i)/(3+4i), divnf is 25,
			// c1 times 3-4i is 11+2i, and the result is 0.44+0.08i. A zero divisor makes divnf 0,
			// and float division then gives NaN or infinity instead of throwing.
			float divnf = (c2.Real*c2.Real)+(c2.Imaginary*c2.Imaginary);
			ComplexF conj = c1*new ComplexF(c2.Real, -c2.Imaginary);
			return new ComplexF(conj.Real/divnf, conj.Imaginary/divnf);
		}

		public float Modulus
		{
			get { return (float)(Math.Sqrt(this.Real*this.Real+this.Imaginary*Imaginary)); }
		}
	}
}
