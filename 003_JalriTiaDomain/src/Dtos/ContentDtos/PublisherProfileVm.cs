/*
 * Declares PublisherProfileVm as a class with no members, holding no data.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class PublisherProfileVm;
