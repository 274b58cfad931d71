using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalriTia.Domain.Dtos.DeviceFlagDtos
{
	/// <summary>
	/// Flags a hashed device identifier as risky.
	/// </summary>
	public class FlagDeviceRequestDto : BaseRequestDto<FlagDeviceViewModel> { }
	public class FlagDeviceResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.IDPayload> { }

	/// <summary>
	/// Raises or extends the active flag for this device: adds a new
	/// reason to an existing active flag, or creates the first flag.
	/// </summary>
	public class FlagDeviceViewModel
	{
		[Required]
		public string DeviceIdentifierHash { get; set; } = string.Empty;
		[Required]
		public string ReasonType { get; set; } = string.Empty;
		[Required]
		public string ResponseType { get; set; } = "None";
		public long? LinkedUserId { get; set; }
		public string? Detail { get; set; }
	}

	public class DeviceHashViewModel
	{
		[Required]
		public string DeviceIdentifierHash { get; set; } = string.Empty;
	}

	/// <summary>
	/// Admin-only — the full reason readout for a device, for
	/// the moderation console.
	/// </summary>
	public class GetDeviceFlagsRequestDto : BaseRequestDto<DeviceHashViewModel> { }
	public class GetDeviceFlagsResponseDto : BaseResponseDto<List<DeviceFlagVm>> { }

	public class DeviceFlagVm
	{
		public long FlagId { get; set; }
		public string ResponseType { get; set; } = string.Empty;
		public List<DeviceFlagReasonVm> Reasons { get; set; } = new List<DeviceFlagReasonVm>();
		public bool IsActive { get; set; }
		public System.DateTime CreatedAt { get; set; }
		public System.DateTime? ResolvedAt { get; set; }
	}

	public class DeviceFlagReasonVm
	{
		public long ReasonId { get; set; }
		public string ReasonType { get; set; } = string.Empty;
		public long? LinkedUserId { get; set; }
		public string? Detail { get; set; }
		public bool IsResolved { get; set; }
		public System.DateTime CreatedAt { get; set; }
	}

	/// <summary>
	/// Own-device history: every device the caller's user id was seen on.
	/// </summary>
	public class GetDevicesForUserRequestDto : BaseRequestDto<JalriTia.Domain.Dtos.UserManagementDtos.UserByIdViewModel> { }
	public class GetDevicesForUserResponseDto : BaseResponseDto<List<DeviceLinkVm>> { }

	public class DeviceLinkVm
	{
		public string DeviceIdentifierHash { get; set; } = string.Empty;
		public System.DateTime FirstSeen { get; set; }
		public System.DateTime LastSeen { get; set; }
		public bool HasActiveFlag { get; set; }
	}

	/// <summary>
	/// Admin-only — the reverse of <see cref="GetDevicesForUserRequestDto"/>:
	/// every user seen on a given device hash.
	/// </summary>
	public class GetUsersForDeviceRequestDto : BaseRequestDto<DeviceHashViewModel> { }
	public class GetUsersForDeviceResponseDto : BaseResponseDto<List<DeviceUserLinkVm>> { }

	public class DeviceUserLinkVm
	{
		public long UserId { get; set; }
		public string Username { get; set; } = string.Empty;
		public string Email { get; set; } = string.Empty;
		public System.DateTime FirstSeen { get; set; }
		public System.DateTime LastSeen { get; set; }
	}

	public class HashDeviceIdentifierRequestDto : BaseRequestDto<HashDeviceIdentifierViewModel> { }
	public class HashDeviceIdentifierResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }

	public class HashDeviceIdentifierViewModel
	{
		[Required]
		public string RawDeviceIdentifier { get; set; } = string.Empty;
	}

	public class ResolveDeviceFlagRequestDto : BaseRequestDto<ResolveDeviceFlagViewModel> { }
	public class ResolveDeviceFlagResponseDto : BaseResponseDto<JalriTia.Domain.Models.BaseModels.StringPayload> { }

	public class ResolveDeviceFlagViewModel
	{
		[Required]
		public long FlagId { get; set; }
	}
}
