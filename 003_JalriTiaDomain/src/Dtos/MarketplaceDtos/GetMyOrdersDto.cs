/*
 * Defines one order row shape, OrderVm, and two query pairs that both return lists of it: a
 * reader's own purchases and a fulfilment feed. Both requests take UserByIdViewModel as their
 * input, so the two pairs differ only by their type names and share the same row.
 */
using JalriTia.Domain.Dtos.UserManagementDtos;
using System;
using System.Collections.Generic;

namespace JalriTia.Domain.Dtos.MarketplaceDtos
{
    // 1. The Order Row VM
    public class OrderVm
    {
        public long OrderId { get; set; }
        public long EditionId { get; set; }
        public string FulfillmentType { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public DateTime CreatedAt { get; set; }
        public string TitleName { get; set; } = string.Empty;
        public bool HasCoverImage { get; set; }
        public string Slug { get; set; } = string.Empty;

        /// <summary>
        /// These ids are nullable, so one row type can describe orders with or without a physical
        /// edition, press or transporter.
        /// </summary>
        public long? PhysicalEditionId { get; set; }
        public long? PressId { get; set; }
        public long? TransporterId { get; set; }
        
        /// <summary>
        /// Nullable like the ids above, so a row may have no publisher.
        /// </summary>
        public long? PublisherId { get; set; }

        /// <summary>
        /// A plain bool, so it reads false whenever the producer does not set it.
        /// </summary>
        public bool IsCrossBorder { get; set; }
    }

    // ---------------------------------------------------------
    // QUERY A: Reader Purchases
    // ---------------------------------------------------------
    public class GetMyOrdersRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        public GetMyOrdersRequestDto() : base() { }
    }

    public class GetMyOrdersResponseDto : BaseResponseDto<List<OrderVm>>
    {
        public GetMyOrdersResponseDto() : base() { }
    }

    // ---------------------------------------------------------
    // QUERY B: Operations Fulfillment Feed (For Press & Transport)
    // ---------------------------------------------------------
    public class GetOrdersToFulfillRequestDto : BaseRequestDto<UserByIdViewModel>
    {
        public GetOrdersToFulfillRequestDto() : base() { }
    }

    public class GetOrdersToFulfillResponseDto : BaseResponseDto<List<OrderVm>>
    {
        public GetOrdersToFulfillResponseDto() : base() { }
    }
}
