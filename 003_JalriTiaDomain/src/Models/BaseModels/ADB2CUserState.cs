/*
 * Exposes one static ADB2CUserContext that is shared across the whole process and can be replaced
 * by any caller.
 */
namespace JalriTia.Domain.Models.BaseModels
{
    public class ADB2CUserState
    {
        public static ADB2CUserContext UserContext { get; set; } = new ADB2CUserContext();

    }
}
