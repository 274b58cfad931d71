/*
 * Contract for receiving navigation query values as a string-keyed object dictionary.
 */
namespace JalriTia.Client.Navigation;

public interface IQueryAttributable
{
    void ApplyQueryAttributes(IDictionary<string, object> query);
}
