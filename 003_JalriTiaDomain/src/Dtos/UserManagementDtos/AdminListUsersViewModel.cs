/*
 * Declares AdminListUsersViewModel, a class without any members or state of its own.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos;

public class AdminListUsersViewModel;
