/*
 * Contract for interactive or silent sign-in, each returning a string, plus sign-out.
 */
namespace JalriTia.Client.Auth;

public interface IB2CAuthService
{
    Task<string> SignInInteractiveAsync();

    Task<string> TrySignInSilentAsync();

    Task SignOutAsync();
}
