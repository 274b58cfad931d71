/*
 * The app store a purchase or subscription comes from.
 */
namespace JalriTia.Domain.Dtos.SubscriptionDtos;

public enum StorePlatform
{
    GooglePlay,
    MicrosoftStore
}
