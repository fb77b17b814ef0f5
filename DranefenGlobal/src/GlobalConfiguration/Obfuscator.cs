/*
 * Derives a 64-bit value from the assembly's public key token, its simple name and the metadata
 * tokens of its own nested types. The value is then kept in an XteaCache as two encrypted ints.
 * MachineId returns 0 unless its caller is in the same assembly and passes the stack check. A
 * nonzero value read back from the cache is returned without recomputation. The Token classes
 * chain their Compute calls down to TokenStepD, so the mixed token depends only on the build's
 * metadata.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GlobalConfiguration
{
	static class Obfuscator
	{
		#region Fields

		// caching id for speeding up, kept encrypted in memory
		static XteaCache xt = new XteaCache();

		#endregion

		#region Internal Methods

		/// <summary>
		/// NoInlining keeps GetCallingAssembly and the stack-frame count accurate; inlining would
		/// shift which method each check sees.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long MachineId()
		{

			if (Assembly.GetCallingAssembly() != typeof(Obfuscator).Assembly) return 0;
			if (!ValidCallStack()) return 0;

			// The lock keeps two threads from computing and writing the cached value at once.
			lock (xt)
			{
				long machineId = xt.Read();
				if (machineId != 0)
					return machineId;

				var asm = Assembly.GetExecutingAssembly();
				var sb = new List<byte>();

				AssemblyName asmName;
				try
				{
					asmName = asm.GetName();
				}
				catch
				{
					asmName = new AssemblyName(asm.FullName);
				}

				var pkt = asmName.GetPublicKeyToken();
				// An empty token, as for an assembly without a strong name, is dropped, so only
				// the name and type tokens feed the hash.
				if (pkt != null && pkt.Length == 0)
					pkt = null;
				if (pkt != null)
					sb.AddRange(pkt);

				sb.AddRange(Encoding.Unicode.GetBytes(asmName.Name));

				var tok = GetToken(typeof(Obfuscator));
				var tok2 = TokenFinal.Compute();
				// The two tokens' bytes are interleaved in a fixed order, four from each.
				sb.Add((byte)(tok >> 24));
				sb.Add((byte)(tok2 >> 16));
				sb.Add((byte)(tok >> 8));
				sb.Add((byte)tok2);
				sb.Add((byte)(tok >> 16));
				sb.Add((byte)(tok2 >> 8));
				sb.Add((byte)tok);
				sb.Add((byte)(tok2 >> 24));

				int sbLen = sb.Count;
				ulong mid = 0;
				// Each byte is added, mixed by a shift-add and a shift-xor, then cleared from the
				// list; for one byte of 1, mid goes 1, 0x100001, 0x100101.
				for (int i = 0; i != sbLen; ++i)
				{
					mid += sb[i];
					mid += mid << 20;
					mid ^= mid >> 12;
					sb[i] = 0;
				}

				// Final mixing spreads the last bytes over all 64 bits; ulong arithmetic wraps on
				// overflow.
				mid += mid << 6;
				mid ^= mid >> 22;
				mid += mid << 30;

				machineId = (long)mid;
				// add salt
				machineId ^= -3999107340865030053L;
				xt.Write(machineId);
				return machineId;
			}
		}

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		static bool ValidCallStack()
		{
			if (!ValidCallStackVMDetect()) return false;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static bool ValidCallStackVMDetect()
		{
			var st = new StackTrace();
			// Frame 0 is this method, 1 ValidCallStack, 2 MachineId, Read or Write, so frame 3 is
			// that method's caller. A missing frame fails the check, as does a declaring type of
			// RuntimeMethodHandle or one from another assembly.
			var stackFrame = st.GetFrame(3);
			var methodBase = stackFrame == null ? null : stackFrame.GetMethod();
			var callerType = methodBase == null ? null : methodBase.DeclaringType;
			if (callerType == typeof(RuntimeMethodHandle))
				return false;
			if (callerType == null)
				return false;
			if (callerType.Assembly != typeof(Obfuscator).Assembly)
				return false;
			return true;
		}

		static int GetToken(Type t)
		{
			return t.MetadataToken;
		}

		#endregion

		#region Nested Types

		/// <summary>
		/// Stores one long as two ints run through 32 XTEA-style rounds under a fixed key; Write
		/// encrypts and Read reverses it.
		/// </summary>
		private sealed class XteaCache
		{
			private int low;
			private int high;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal long Read()
			{
				// On a failed check Read returns a fixed nonzero constant instead of the stored
				// value.
				if (Assembly.GetCallingAssembly() != typeof(XteaCache).Assembly)
					return 2918384L;
				if (!ValidCallStack())
					return 2918384L;

				int[] key = new int[4];
				key[3] = 0x44444444;
				key[1] = 0x22222222;
				key[2] = 0x33333333;
				key[0] = 0x11111111;
				int v0 = low;
				int v1 = high;
				int delta = -1640531527;
				int sum = -957401312;
				// Rounds run in Write's reverse order, subtracting where Write adds.
				for (int round = 0; round != 32; round++)
				{
					v1 -= ((v0 << 4 ^ v0 >> 5) + v0) ^ (sum + key[sum >> 11 & 3]);
					sum -= delta;
					v0 -= ((v1 << 4 ^ v1 >> 5) + v1) ^ (sum + key[sum & 3]);
				}
				for (int i = 0; i != 4; i++)
					key[i] = 0;
				// v0 is widened through uint so its sign bit does not spill into the upper half
				// holding v1.
				ulong value = (ulong)v1 << 32;
				value |= (uint)v0;
				return (long)value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Write(long value)
			{
				if (Assembly.GetCallingAssembly() != typeof(XteaCache).Assembly)
					return;
				if (!ValidCallStack())
					return;

				int[] key = new int[4];
				key[1] = 0x22222222;
				key[0] = 0x11111111;
				key[2] = 0x33333333;
				key[3] = 0x44444444;
				int delta = -1640531527;
				int v0 = (int)value;
				int v1 = (int)(value >> 32);
				int sum = 0;
				for (int round = 0; round != 32; round++)
				{
					v0 += ((v1 << 4 ^ v1 >> 5) + v1) ^ (sum + key[sum & 3]);
					sum += delta;
					v1 += ((v0 << 4 ^ v0 >> 5) + v0) ^ (sum + key[sum >> 11 & 3]);
				}
				for (int i = 0; i != 4; i++)
					key[i] = 0;
				low = v0;
				high = v1;
			}
		}

		private sealed class TokenSeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int Compute()
			{
				return TokenMath.XorOffset(GetToken(typeof(TokenSeed)),
					TokenMath.Fold(
						TokenMath.AddXor(GetToken(typeof(TokenStepA)), GetToken(typeof(TokenFinal))),
						TokenMath.Fold(GetToken(typeof(TokenStepB)) ^ 92484874, TokenStepA.Compute())));
			}
		}

		private sealed class TokenStepA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int Compute()
			{
				return TokenMath.AddXor(
					TokenMath.AddXor(TokenStepB.Compute(), TokenMath.XorOffset(GetToken(typeof(TokenStepA)), TokenStepC.Compute())),
					GetToken(typeof(TokenSeed)));
			}
		}

		/// <summary>
		/// In C#'s default unchecked context these additions and subtractions wrap on overflow.
		/// </summary>
		private static class TokenMath
		{
			internal static int XorOffset(int first, int second)
			{
				return first ^ (second - 1934220882);
			}

			internal static int AddXor(int first, int second)
			{
				int shifted = first + 1494999848;
				return shifted ^ (second - 1266634132);
			}

			internal static int Fold(int first, int second)
			{
				int shifted = second + 786327557;
				return first ^ (shifted ^ (first - second));
			}
		}

		private sealed class TokenStepB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int Compute()
			{
				return TokenMath.Fold(
					TokenMath.XorOffset(TokenStepC.Compute() ^ 527758446, GetToken(typeof(TokenStepD))),
					TokenMath.AddXor(GetToken(typeof(TokenFinal)) ^ GetToken(typeof(TokenSeed)), -1028369161));
			}
		}

		private sealed class TokenStepC
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int Compute()
			{
				return TokenMath.XorOffset(GetToken(typeof(TokenStepB)),
					GetToken(typeof(TokenStepD)) ^ TokenMath.AddXor(GetToken(typeof(TokenStepC)),
						TokenMath.Fold(GetToken(typeof(TokenSeed)), TokenStepD.Compute())));
			}
		}

		private sealed class TokenStepD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int Compute()
			{
				return TokenMath.Fold(GetToken(typeof(TokenStepD)),
					TokenMath.XorOffset(GetToken(typeof(TokenFinal)),
						TokenMath.AddXor(GetToken(typeof(TokenStepC)),
							TokenMath.Fold(GetToken(typeof(TokenStepB)),
								TokenMath.XorOffset(GetToken(typeof(TokenStepA)), GetToken(typeof(TokenSeed)))))));
			}
		}

		/// <summary>
		/// Its result is the tok2 MachineId interleaves. It depends only on type tokens, so adding,
		/// removing or reordering types can change the final value.
		/// </summary>
		private sealed class TokenFinal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int Compute()
			{
				return TokenMath.Fold(
					TokenMath.AddXor(GetToken(typeof(TokenStepC)), TokenMath.Fold(GetToken(typeof(TokenFinal)), GetToken(typeof(TokenStepA)))),
					TokenSeed.Compute());
			}
		}

		#endregion
	}
}
