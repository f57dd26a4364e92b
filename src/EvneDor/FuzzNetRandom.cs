/*
 * Deterministic pseudo-random generator built on a 128-bit xorshift state held in four ints. The
 * state can be set from a 32-character hex string or from four ints, advanced by Next, and read
 * out as four bytes at a time. ExportSeedHash writes the state back in the same hex form, so
 * feeding its result to ReSeed resumes the same sequence.
 */
using System;
using System.Text;

namespace EvneDor {
	public class FuzzNetRandom {
		public class SeedNotAcceptableException : Exception {
			protected string _Message;

			public override string Message {
				get { return _Message; }
			}

			public SeedNotAcceptableException(string message) : base() {
				_Message = message;
			}
		}

		private int x = 123456789;
		private int y = 362436069;
		private int z = 521288629;
		private int w = 88675123;
		private int t;

		public void ReSeed (string hexhash) {
			if (hexhash.Length != 32) {
				throw new SeedNotAcceptableException("Seed hash must be 32 hex characters exactly");
			}

			int[] wHash = new int[4];
			for (int i = 0; i < wHash.Length; i++) {
				// Each 8-character slice becomes one word. A slice like "ffffffff" parses to -1
				// rather than overflowing, and a non-hex character makes Convert throw
				// FormatException.
				wHash[i] = Convert.ToInt32(hexhash.Substring(i * 8, 8), 16);
			}

			ReSeed(wHash);
		}

		public void ReSeed(int[] hash) {
			if (hash.Length != 4) {
				throw new SeedNotAcceptableException("Seed hash must be 4 ints exactly");
			}

			// An all-zero xorshift state would stay zero forever.
			if (hash[0] == 0 && hash[1] == 0 && hash[2] == 0 && hash[3] == 0) {
				throw new SeedNotAcceptableException("Seed hash must be non zero");
			}

			x = hash[0];
			y = hash[1];
			z = hash[2];
			w = hash[3];
			t = 0;
		}

		public int Next() {
			/* Xorshift algorithm from Marsaglia, "Xorshift RNGs" */
			t = x ^ (x << 11);
			x = y; y = z; z = w;
			return w = w ^ (w >> 19) ^ (t ^ (t >> 8));
		}

		public byte[] NextAsBytes() {
			byte[] chunk = new byte[4];

			int value = Next();

			// The bytes come out in big-endian order, so 0x01020304 yields [1, 2, 3, 4].
			chunk[0] = (byte)((value >> 24) & 0xFF);
			chunk[1] = (byte)((value >> 16) & 0xFF);
			chunk[2] = (byte)((value >> 8) & 0xFF);
			chunk[3] = (byte)(value & 0xFF);

			return chunk;
		}

		public string ExportSeedHash() {

			StringBuilder ssb = new StringBuilder();
			ssb.Append(Convert.ToString(x, 16).PadLeft(8, '0'));
			ssb.Append(Convert.ToString(y, 16).PadLeft(8, '0'));
			ssb.Append(Convert.ToString(z, 16).PadLeft(8, '0'));
			ssb.Append(Convert.ToString(w, 16).PadLeft(8, '0'));

			return ssb.ToString();
		}
	}

}
