/*
 * Join row linking a book-set edition to one member edition; both foreign keys point at Edition,
 * and each has its own optional navigation.
 */
using JalriTia.Domain.Models.Enums;

namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    public class BookSetMember
    {
        public long Id { get; set; }
        public long BookSetEditionId { get; set; }
        public long MemberEditionId { get; set; }

        public Edition? BookSetEdition { get; set; }
        public Edition? MemberEdition { get; set; }
    }
}
