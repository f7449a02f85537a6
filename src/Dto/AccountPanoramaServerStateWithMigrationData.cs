/*
 * Account panorama state extended with its Chaos migration state and URL.
 */
namespace Eltador.Panorama.Dto
{
    public class AccountPanoramaServerStateWithMigrationData : AccountPanoramaServerStateData
    {
        public ChaosMigrationState MigrationState { get; set; }
        public string MigrationUrl { get; set; }
    }
}
