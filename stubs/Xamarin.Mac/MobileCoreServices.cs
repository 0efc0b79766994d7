// Stand-in for Xamarin.Mac's MobileCoreServices on a machine without macOS.
namespace MobileCoreServices
{
	public static class UTType
	{
		public const string JPEG = "public.jpeg";
	}
}
