/*
 * Holds a username and password as plain strings; nullable checks are off, so either may be null.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.ViewModels.HelperViewModels
{
    public class HttpClientBasicAuthViewModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
