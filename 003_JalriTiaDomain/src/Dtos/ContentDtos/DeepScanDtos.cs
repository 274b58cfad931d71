/*
 * Shapes for chapter deep scans: requesting a scan and listing past scans both take a chapter id.
 * They return one DeepScanResultVm or a list of them, each with feedback text, suggestions and the
 * request time.
 */
using JalriTia.Domain.Models.BaseModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.ContentDtos
{
    public class DeepScanResultVm
    {
        public long Id { get; set; }
        public string Feedback { get; set; } = string.Empty;
        public List<string> Suggestions { get; set; } = new List<string>();
        public DateTime RequestedAt { get; set; }
    }

    public class RequestDeepScanRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
    public class RequestDeepScanResponseDto : BaseResponseDto<DeepScanResultVm> { }

    public class ListDeepScanHistoryRequestDto : BaseRequestDto<ChapterByIdViewModel> { }
    public class ListDeepScanHistoryResponseDto : BaseResponseDto<List<DeepScanResultVm>> { }
}
