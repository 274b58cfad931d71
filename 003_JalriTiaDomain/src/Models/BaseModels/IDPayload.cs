/*
 * Wraps one long id; Required never fails on it, so an omitted id arrives as 0.
 */
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Models.BaseModels
{
    public class IDPayload
    {
        [Required(ErrorMessage = "UserId input is Required")]
        public long Id { get; set; }
       
    }
}
