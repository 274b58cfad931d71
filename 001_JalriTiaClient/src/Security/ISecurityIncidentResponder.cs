/*
 * Contract with a single synchronous StartListening method and no matching stop method.
 */
namespace JalriTia.Client.Security;

public interface ISecurityIncidentResponder
{
    void StartListening();
}
