/*
 * Saves, rolls back or drops prior state per VersionObjectState.
 */
namespace Dranefen.Update
{
	public interface IRestorable
	{
		void Backup(VersionObjectState state);
		void Restore(VersionObjectState state);
		void RemoveBackup(VersionObjectState state);
	}
}
