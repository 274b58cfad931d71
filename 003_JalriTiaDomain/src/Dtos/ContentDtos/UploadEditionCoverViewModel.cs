/*
 * Declares UploadEditionCoverViewModel as a memberless class that carries no values.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class UploadEditionCoverViewModel;
