/*
 * Defines the request and response shapes for listing titles across authors page by page and for
 * fetching one title in full. The list request carries page, page size, an optional search string
 * and an optional author filter, and its response wraps AdminTitleListItemVm rows in a
 * PagedResult. The detail response nests editions, and each edition has an ISBN state, an open
 * ISBN request and its physical editions. Each physical edition reuses those same two ISBN shapes.
 * The request and response DTO pairs at the end bind these payloads to BaseRequestDto and
 * BaseResponseDto.
 */
namespace JalriTia.Domain.Dtos.ContentDtos
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using JalriTia.Domain.ViewModels.ControllerModels;

	/// <summary>
	/// Admin-console cross-user content browsing — titles across every
	/// author, their editions, and identity/ISBN fields.
	/// </summary>
	public class AdminListTitlesViewModel
	{
		/// <summary>
		/// Range validation rejects zero and negative page numbers, so paging starts at 1, which is
		/// also the default.
		/// </summary>
		[Range(1, int.MaxValue)]
		public int Page { get; set; } = 1;

		/// <summary>
		/// Validation keeps page size between 1 and 100, and a client that omits it gets 25 rows.
		/// </summary>
		[Range(1, 100)]
		public int PageSize { get; set; } = 25;

		/// <summary>
		/// Carries no validation attribute, so model validation accepts any text, including none.
		/// </summary>
		public string? Search { get; set; }

		/// <summary>
		/// Nullable, so a listing can be requested without narrowing it to one author.
		/// </summary>
		public long? AuthorUserId { get; set; }
	}

	public class AdminTitleListItemVm
	{
		public long Id { get; set; }
		public string Name { get; set; } = string.Empty;
		public long AuthorUserId { get; set; }
		public string AuthorName { get; set; } = string.Empty;
		public string? CreditedAuthorName { get; set; }
		public bool IsAuthorKycVerified { get; set; }
		public long? PublisherId { get; set; }
		public string? PublisherName { get; set; }
		public bool IsPublished { get; set; }
		public bool IsLegallyTakenDown { get; set; }
		/// <summary>
		/// The list row carries only this count, while AdminTitleDetailVm carries the editions
		/// themselves.
		/// </summary>
		public int EditionCount { get; set; }
		public DateTime DateCreated { get; set; }
	}

	public class AdminGetTitleViewModel
	{
		[Required]
		public long TitleId { get; set; }
	}

	public class AdminTitleDetailVm
	{
		public long Id { get; set; }
		public string Name { get; set; } = string.Empty;
		public string Slug { get; set; } = string.Empty;
		public string? Description { get; set; }
		public long AuthorUserId { get; set; }
		public string AuthorName { get; set; } = string.Empty;
		public string? CreditedAuthorName { get; set; }
		public bool IsAuthorKycVerified { get; set; }
		public long? PublisherId { get; set; }
		public string? PublisherName { get; set; }
		public bool IsAuthorLinkConfirmed { get; set; }
		public bool IsPublished { get; set; }
		public bool IsFeatured { get; set; }
		public bool IsLegallyTakenDown { get; set; }
		public DateTime DateCreated { get; set; }
		/// <summary>
		/// Starts as an empty list, so a title with no editions shows an empty list instead of
		/// null.
		/// </summary>
		public List<AdminEditionVm> Editions { get; set; } = new List<AdminEditionVm>();
	}

	public class AdminEditionVm
	{
		public long Id { get; set; }
		public string Group { get; set; } = string.Empty;
		public string Type { get; set; } = string.Empty;
		public string ContentLanguage { get; set; } = string.Empty;
		public string? VersionLabel { get; set; }
		public decimal Price { get; set; }
		public bool IsPublished { get; set; }
		public bool IsHiddenFromAuthorDashboard { get; set; }
		public string? MinovoBookNumber { get; set; }
		public int ChapterCount { get; set; }
		/// <summary>
		/// Both ISBN members are nullable, and AdminPhysicalEditionVm declares the same two. An
		/// edition and each of its physical editions therefore carry their own ISBN slot.
		/// </summary>
		public AdminIsbnStateVm? Isbn { get; set; }
		public AdminOpenIsbnRequestVm? OpenRequest { get; set; }
		public List<AdminPhysicalEditionVm> PhysicalEditions { get; set; } = new List<AdminPhysicalEditionVm>();
	}

	public class AdminPhysicalEditionVm
	{
		public long Id { get; set; }
		public string PhysicalType { get; set; } = string.Empty;
		public int PageCount { get; set; }
		public decimal AuthorPrice { get; set; }
		public bool IsAvailableForSale { get; set; }
		public AdminIsbnStateVm? Isbn { get; set; }
		public AdminOpenIsbnRequestVm? OpenRequest { get; set; }
	}

	public class AdminIsbnStateVm
	{
		public string Source { get; set; } = string.Empty;
		public string Status { get; set; } = string.Empty;
		public string? Code { get; set; }
		public DateTime CreatedAt { get; set; }
	}

	public class AdminOpenIsbnRequestVm
	{
		public long Id { get; set; }
		public string Status { get; set; } = string.Empty;
	}

	/// <summary>
	/// The list response uses PagedResult from the ControllerModels namespace imported above, and
	/// the detail response returns a single AdminTitleDetailVm.
	/// </summary>
	public class AdminListTitlesRequestDto : BaseRequestDto<AdminListTitlesViewModel> { }
	public class AdminListTitlesResponseDto : BaseResponseDto<PagedResult<AdminTitleListItemVm>> { }

	public class AdminGetTitleRequestDto : BaseRequestDto<AdminGetTitleViewModel> { }
	public class AdminGetTitleResponseDto : BaseResponseDto<AdminTitleDetailVm> { }
}
