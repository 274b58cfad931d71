/*
 * Platform contract for sharing a link's URL and title, answering asynchronously with a bool.
 */
namespace JalriTia.Client.Platform;

public interface IShareService
{
    Task<bool> ShareLinkAsync(string url, string title);
}
