/*
 * States of escrowed funds: held, released, refunded or disputed.
 */
namespace JalriTia.Domain.Models.Entities;

public enum EscrowStatus { Held, Released, Refunded, Disputed }
