/*
 * Returns true only when both arrays have equal length and every byte matches.
 */
namespace GALRENIA.Modules.ModuleNtagi2c {
	public class ByteArrayComparer {
		public bool Compare(byte[] x, byte[] y) {
			if (x.Length != y.Length) return false;

			for (int i = 0; i < x.Length; i++) {
				if (x[i] != y[i]) return false;
			}
			return true;
		}
	}
}
