namespace JalriTia.Domain.Models.Entities;

public enum FulfillmentImageType
{
    /// <summary>The book itself.</summary>
    Book,

    /// <summary>The press version of the book.</summary>
    PressPackage,

    /// <summary>The packaged, ready-to-deliver product.</summary>
    TransportPackage,

    /// <summary>The delivery to the reader.</summary>
    ReaderDelivery
}
