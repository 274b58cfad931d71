/*
 * Declares ADB2CUserContext, a class without any members or state of its own.
 */
namespace JalriTia.Domain.Models.BaseModels;

public class ADB2CUserContext;
