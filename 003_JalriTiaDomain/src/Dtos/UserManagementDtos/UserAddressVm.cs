/*
 * Declares UserAddressVm as a class with no members, holding no data.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos;

public class UserAddressVm;
