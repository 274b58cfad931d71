/*
 * Grounds for a dispute: the item was not delivered or arrived damaged.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DisputeType { NonDelivery, Damage }
