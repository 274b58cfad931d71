/*
 * Contract to save, load and clear an AuthSession, each asynchronously.
 */
using JalriTia.Client.Models;

namespace JalriTia.Client.Auth;

public interface ITokenStore
{
    Task SaveAsync(AuthSession session);

    Task<AuthSession> LoadAsync();

    Task ClearAsync();
}
