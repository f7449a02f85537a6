/*
 * Migration progress; NotMigrated is 0, so an unset value reads as NotMigrated.
 */
namespace Eltador.Panorama.Dto
{
    public enum ChaosMigrationState
    {
        NotMigrated,
        InProgress,
        Migrated
    }
}
