/*
 * Declares an empty class that has no data members.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class ClaimableTitleVm;
