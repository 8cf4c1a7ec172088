// Google Mobile Ads, plain stand-in: only the namespace (AdManager imports it and uses nothing).
namespace GoogleMobileAds.Api
{
	// keeps the namespace in existence
	internal static class Placeholder
	{
	}
}
