/*
 * Holds one author-level setting per row, tied to a user by UserId, with an optional User
 * navigation.
 */
namespace JalriTia.Domain.Models.Entities
{
#nullable enable
    /// <summary>
    /// Per-user settings that act as the author's standing authorisation to the admin
    /// team. Rows are auto-created the first time a user does anything
    /// author-related — submitting a manuscript, opening Edit Details, or reaching
    /// the Continue to Payment step.
    ///
    /// AutoPublishOnApproval: if true, the moment an admin clicks Approve,
    /// the server publishes the book automatically using whatever metadata is in
    /// Title+Edition — no separate "Mark Ready" round trip required.
    /// </summary>
    public class AuthorProfile
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// A bool with no initializer, so a newly created profile does not auto-publish until the
        /// flag is set to true.
        /// </summary>
        public bool AutoPublishOnApproval { get; set; }

        public User? User { get; set; }
    }
}
