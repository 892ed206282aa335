/*
 * Declares three read-only properties: a name, an authentication type and an authenticated flag.
 */
namespace System.Security.Principal {
    public interface IIdentity {
        string AuthenticationType { get; }
        bool IsAuthenticated { get; }
        string Name { get; }
    }
}
