using System;
using UnityEngine;

namespace Town
{
	/// <summary>
	/// Something a Dispenser holds: it is told when it is dispensed and when it is pulled out.
	/// </summary>
	public interface IDispensable
	{
		event Action<IDispensable, Dispenser> OnDispensed;
		event Action<IDispensable, Dispenser> OnPulled;

		GameObject gameObject { get; }
		IMovable Movable { get; }

		void DispensedFrom(Dispenser dispenser);
		void PulledFrom(Dispenser dispenser);
	}
}
