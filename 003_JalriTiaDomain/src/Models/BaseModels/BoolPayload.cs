/*
 * Wraps one boolean; its Required check always passes, since a bool can't be null.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Models.BaseModels
{
    public class BoolPayload
    {
        [Required(ErrorMessage = "Boolien input is Required")]
        public bool IsTrue { get; set; }

    }
}
