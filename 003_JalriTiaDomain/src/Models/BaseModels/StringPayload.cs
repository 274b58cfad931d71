/*
 * Wraps one string in data; Required rejects null, empty and whitespace-only text by default.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Models.BaseModels
{
    public class StringPayload
    {
        [Required(ErrorMessage = "text data is required")]
        public string data { get; set; }

    }
}
