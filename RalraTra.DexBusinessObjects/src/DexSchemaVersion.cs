/*
 * Exposes the DexLayer.DefaultFactory schema version as a SchemaVersionBO by wrapping its
 * IDBVersion.
 */
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
	public class DexSchemaVersion : SchemaVersionBO
	{
		public DexSchemaVersion(IDBVersion version) : base(version)
		{
		}

		public static DexSchemaVersion GetVersion()
		{
			return new DexSchemaVersion(DexLayer.DefaultFactory.SchemaVersion);
		}
	}
}
