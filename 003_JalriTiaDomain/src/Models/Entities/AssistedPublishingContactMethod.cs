/*
 * How an admin contacted an author, with values pinned explicitly from 0 to 4.
 */
namespace JalriTia.Domain.Models.Entities;

public enum AssistedPublishingContactMethod
{
    Phone = 0,
    InPerson = 1,
    WhatsApp = 2,
    Email = 3,
    Other = 4
}
