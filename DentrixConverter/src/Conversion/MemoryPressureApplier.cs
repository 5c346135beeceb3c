/*
 * Records each byte count reported to the garbage collector as memory pressure, so that Dispose or
 * the finalizer can later remove exactly those amounts again.
 */
using System;
using System.Collections.Generic;

namespace DentrixConverter.Conversion
{
	internal sealed class MemoryPressureApplier : IDisposable
	{
		private readonly List<int> _pressureValues = new List<int>();

		~MemoryPressureApplier()
		{
			Dispose(false);
		}

		public void AddPressure(int allocatedBytes)
		{
			_pressureValues.Add(allocatedBytes);
			GC.AddMemoryPressure(allocatedBytes);
		}

		public void RemoveAllPressure()
		{
			foreach (var value in _pressureValues)
			{
				GC.RemoveMemoryPressure(value);
			}

			// Clearing stops a repeated call from removing the same pressure twice.
			_pressureValues.Clear();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool isDisposing)
		{
			RemoveAllPressure();
		}
	}
}
