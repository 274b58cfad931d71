/*
 * Pairs an integer Id with a Name; nullable checks are off, so Name may be null.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.ViewModels.HelperViewModels
{
    public class HttpClientCallFormat
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
