/*
 * Part of the backend API stand-in: the titles each reader keeps on their wishlist.
 */
namespace JalriTia.Stubs;

public partial class StubStore
{
    public List<StubWishlistItem> WishlistItems { get; set; } = [];
}

public class StubWishlistItem
{
    public long UserId { get; set; }
    public long TitleId { get; set; }
    public DateTime CreatedAt { get; set; }
}
