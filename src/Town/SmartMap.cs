/*
 * Maps SmartConfig values to resource references through a serialized list of entries.
 * SmartReference scans linearly and returns the first entry whose config equals the requested one;
 * it logs and returns null when none matches.
 */
using System;
using System.Collections.Generic;
using SagoCore.Resources;
using UnityEngine;

namespace Town
{
	[Serializable]
	public class SmartEntry
	{
		[SerializeField]
		public SmartConfig Config;
		[SerializeField]
		public ResourceReference ResourceReference;

		public SmartEntry()
		{
			Config = new SmartConfig();
		}
	}

	public class SmartMap : ScriptableObject
	{
		[SerializeField]
		public List<SmartEntry> Entries;

		public ResourceReference SmartReference(SmartConfig config)
		{
			foreach(var e in Entries)
			{
				if(SmartConfig.Equals(e.Config, config))
				{
					return e.ResourceReference;
				}
			}
			Debug.Log("Can't find SmartEntry in " + name + " for a SmartConfiguration!");
			return null;
		}
	}
}
