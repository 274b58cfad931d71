/*
 * Declares an empty class with no members, so it holds no data.
 */
namespace JalriTia.Domain.Dtos.AssistedPublishingDtos;

public class GetAssistedPublishingViewModel;
