/*
 * Contract exposing the API base URL as a read-only string.
 */
namespace JalriTia.Client.Configuration;

public interface IApiBaseUrlAccessor
{
    string ApiBaseUrl { get; }
}
