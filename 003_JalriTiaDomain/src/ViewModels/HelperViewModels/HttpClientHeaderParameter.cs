/*
 * Holds one name and value string pair; nullable checks are off, so either may be null.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.ViewModels.HelperViewModels
{
    public class HttpClientHeaderParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
