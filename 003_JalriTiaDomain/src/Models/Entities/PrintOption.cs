/*
 * Declares PrintOption as a memberless entity class that carries no values.
 */
namespace JalriTia.Domain.Models.Entities;

public class PrintOption;
