/*
 * Refers to Akavache's SQLite blob cache type through typeof, inside a static constructor that
 * throws.
 */
using Akavache.Sqlite3;

namespace CALVEZA.Mobile.Model
{
	[Preserve]
	public static class LinkerPreserve
    {
		static LinkerPreserve ()
		{
			throw new System.Exception(typeof(SQLitePersistentBlobCache).FullName);
		}
	}
}
