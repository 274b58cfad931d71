using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// A role granted to a user, with who granted it and when, and who revoked it and when.
    /// </summary>
    public class UserRole
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long RoleId { get; set; }
        public long AssignedByUserId { get; set; }
        public DateTime AssignedAt { get; set; }
        public long? RevokedByUserId { get; set; }
        public DateTime? RevokedAt { get; set; }
        public string Reason { get; set; }

        public User User { get; set; }
        public Role Role { get; set; }
    }
}
