namespace Eltador.Endpoints
{
    /// <summary>
    /// The environments an endpoint can be pointed at.
    /// </summary>
    public enum EndpointEnvironment
    {
        Production,
        Sandbox,
        Local
    }
}
