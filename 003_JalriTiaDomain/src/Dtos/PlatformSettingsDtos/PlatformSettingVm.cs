/*
 * Declares PlatformSettingVm as a class with no members, holding no data.
 */
namespace JalriTia.Domain.Dtos.PlatformSettingsDtos;

public class PlatformSettingVm;
