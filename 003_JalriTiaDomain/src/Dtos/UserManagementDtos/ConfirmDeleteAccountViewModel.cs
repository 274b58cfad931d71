/*
 * Pairs a code string, which starts empty, with an integer user id.
 */
namespace JalriTia.Domain.Dtos.UserManagementDtos;

public class ConfirmDeleteAccountViewModel
{
    public string Code { get; set; } = string.Empty;
    public int UserId { get; set; }
}
