/*
 * Declares UploadAvatarViewModel, a class with no properties or fields of its own.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos;

public class UploadAvatarViewModel;
