/*
 * Uploads evidence for an order at a named stage, with optional image bytes and MIME type,
 * answered with a StringPayload.
 */
using JalriTia.Domain.Models.BaseModels;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    public class UploadPrintEvidenceViewModel
    {
        [Required]
        public long OrderId { get; set; }

        /// <summary>
        /// Blank stage names fail [Required].
        /// </summary>
        [Required]
        public string Stage { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, so a request may carry no image at all.
        /// </summary>
        public byte[]? ImageBytes { get; set; }
        public string? MimeType { get; set; }
    }

    public class UploadPrintEvidenceRequestDto : BaseRequestDto<UploadPrintEvidenceViewModel>
    {
        public UploadPrintEvidenceRequestDto() : base() { }
    }

    public class UploadPrintEvidenceResponseDto : BaseResponseDto<StringPayload>
    {
        public UploadPrintEvidenceResponseDto() : base() { }
    }
}
