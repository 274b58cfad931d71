using System;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities
{
    /// <summary>
    /// A title a user has saved to their wishlist.
    /// </summary>
    public class WishlistItem
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long TitleId { get; set; }
        public DateTime CreatedAt { get; set; }

        public User User { get; set; }
        public Title Title { get; set; }
    }
}
