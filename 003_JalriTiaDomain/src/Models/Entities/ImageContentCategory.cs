/*
 * Content rating for an image, with Unscanned for images not yet classified.
 */
namespace JalriTia.Domain.Models.Entities;

public enum ImageContentCategory
{
    General,
    Suggestive,
    Sexual,
    Violent,
    Unscanned
}
