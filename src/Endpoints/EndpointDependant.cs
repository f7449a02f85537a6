/*
 * Keeps one value per environment and picks one by EndpointEnvironment.
 */
namespace Eltador.Endpoints
{
    /// <summary>
    /// One value for each environment.
    /// </summary>
    public class EndpointDependant<T>
    {
        public T Production { get; set; }
        public T Sandbox { get; set; }
        public T Local { get; set; }

        public T Get(EndpointEnvironment environment)
        {
            switch (environment)
            {
                case EndpointEnvironment.Sandbox:
                    return Sandbox;
                case EndpointEnvironment.Local:
                    return Local;
                // Any value other than Sandbox or Local, including an undefined enum value, gets
                // Production.
                default:
                    return Production;
            }
        }
    }
}
