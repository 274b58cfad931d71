namespace JalriTia.Client.Services;

/// <summary>
/// Returns the author id the signed-in user should act as, if any. Null for a user who
/// doesn't act as an author.
/// </summary>
public interface IActAsAuthorProvider
{
    Task<long?> GetActingAuthorIdAsync();
}
