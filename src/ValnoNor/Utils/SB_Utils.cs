using UnityEngine;

namespace ValnoNor.Utils
{
	/// <summary>
	/// Small helpers shared by the carousel and the parents area.
	/// </summary>
	public static class SB_Utils
	{
		public static float GetDistance(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(a, b);
		}

		/// <summary>
		/// Turns an Amazon web store link into the Amazon app store's own link, keeping its query, so
		/// the device opens the store app; a link without a query is returned as it is.
		/// </summary>
		public static string ParseAmazonStoreLink(string url)
		{
			int query = url.IndexOf('?');
			if (query < 0)
			{
				return url;
			}
			return "amzn://apps/android" + url.Substring(query);
		}
	}
}
