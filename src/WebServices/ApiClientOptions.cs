namespace Eltador.WebServices
{
    /// <summary>
    /// Options of the API clients; none are read yet.
    /// </summary>
    public class ApiClientOptions
    {
    }
}
