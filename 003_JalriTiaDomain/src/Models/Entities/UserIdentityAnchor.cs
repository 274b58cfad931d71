using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// Permanent identity record, one-to-one with Users, kept apart from the Users row.
    /// Also holds SignupIpLocation, the location the signup request originated from.
    /// </summary>
    public class UserIdentityAnchor
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string B2cObjectId { get; set; }
        public DateTime JoinDate { get; set; }
        public string AnchorHash { get; set; } = string.Empty;
        public string SignupIpLocation { get; set; }

        public User User { get; set; }
    }
}
