/*
 * Generic request envelope: caller metadata (request id, IP, user id, optional location) wrapped
 * around a typed payload held in Request.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;

namespace JalriTia.Domain.Dtos
{
    public class BaseRequestDto<T> where T : class
    {
        [Required]
        public string RequestId { get; set; }
        [Required]
        public string Ip { get; set; }
        /// <summary>
        /// [Required] never fails on a long, so a missing user id binds as 0.
        /// </summary>
        [Required]
        public long UserId { get; set; }
        public string RequestLocation { get; set; }

        [Required]
        public T Request { get; set; }

       
    }
}
