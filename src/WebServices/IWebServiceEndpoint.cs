namespace Eltador.WebServices
{
    /// <summary>
    /// The base address that calls are made relative to.
    /// </summary>
    public interface IWebServiceEndpoint
    {
        string BaseAddress { get; }
    }
}
