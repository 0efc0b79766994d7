// Stand-in for Xamarin.Mac on a machine without macOS: System.nfloat with the conversions and
// operators that the project uses.
namespace System
{
	// Mono's JIT takes System.nfloat of an assembly named Xamarin.Mac for a native float, and reads
	// its value from the field named v.
	public struct nfloat
	{
		readonly double v;

		nfloat(double value)
		{
			v = value;
		}

		public static implicit operator nfloat(float value) => new nfloat(value);

		public static explicit operator float(nfloat value) => (float)value.v;

		public static nfloat operator -(nfloat left, nfloat right) => new nfloat(left.v - right.v);
	}
}
