/*
 * Holds a page index, a byte array that starts empty, and a MIME type string.
 */
namespace JalriTia.Domain.Dtos.ContentDtos;

public class OfflinePackagePageVm
{
    public int PageIndex { get; set; }
    public byte[] EncryptedImageBytes { get; set; } = [];
    public string MimeType { get; set; } = string.Empty;
}
