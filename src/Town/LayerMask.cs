/*
 * Resolves layer names and numbers against the layer table in the Town/ContentInfo resource
 * instead of the project's own layers. Map loads that resource again on every call.
 */
using UnityEngine;
	
namespace Town
{
	public static class LayerMask
	{
		private static string[] Map
		{
			get
			{
				ContentInfo contentInfo = Resources.Load("Town/ContentInfo", typeof(ContentInfo)) as ContentInfo;
				return contentInfo.TagManager.Layers;
			}
		}
		
		public static int GetMask(params string[] names)
		{
			return TalsaVio.Content.LayerMask.GetMask(Map, names);
		}
		
		public static string LayerToName(int layer)
		{
			return TalsaVio.Content.LayerMask.LayerToName(Map, layer);
		}
		
		public static int NameToLayer(string name)
		{
			return TalsaVio.Content.LayerMask.NameToLayer(Map, name);
		}
	}
}
