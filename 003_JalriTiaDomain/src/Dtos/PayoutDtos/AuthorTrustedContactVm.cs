/*
 * Declares AuthorTrustedContactVm as a class with no members, holding no data.
 */
namespace JalriTia.Domain.Dtos.PayoutDtos;

public class AuthorTrustedContactVm;
