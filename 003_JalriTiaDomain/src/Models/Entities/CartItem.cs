/*
 * A cart line linking one user to one edition, with a creation time and optional navigations; no
 * quantity or price is stored.
 */
using System;
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class CartItem
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long EditionId { get; set; }
        public DateTime CreatedAt { get; set; }

        public User? User { get; set; }
        public Edition? Edition { get; set; }
    }
}
