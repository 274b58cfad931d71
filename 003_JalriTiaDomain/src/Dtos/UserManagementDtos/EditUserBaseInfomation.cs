using System;
using System.ComponentModel.DataAnnotations;
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Dtos.UserManagementDtos
{
    public class EditUserBaseInfomationRequestDto : BaseRequestDto<BaseUserInfoRequestViewModel> { }
    public class BaseUserInfoRequestViewModel
    {
        public string ApplicationLanguageCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Telephone { get; set; }
        public bool IsEditingBusinessBaseInfomation { get; set; } = false;
        public bool HasCompletedOnboarding { get; set; }

        #region only for business

        public string BankAccountNumber { get; set; }
        public string BankName { get; set; }
        public string RoutingCode { get; set; }
        public string TaxIdentificationNumber { get; set; }
        public DateTime? BeginningOfEntityDate { get; set; }
        public string BusinessRegistrationNumber { get; set; }
        /// <summary>Whether the account's primary email address is used as the default sender.</summary>
        public bool? UsesPrimaryEmailAddressAsDefaultSender { get; set; }
        /// <summary>The default sender email address, used only when UsesPrimaryEmailAddressAsDefaultSender is false.
        /// </summary>
        public string DefaultSenderEmailAddress { get; set; }

        /// <summary>The account's customer service phone number.</summary>
        public string CustomerServicePhoneNumber { get; set; }
        /// <summary>Customer service details sent to payment gateways.</summary>
        public CustomerServiceInPaymentGateway CustomerServiceInPaymentGateway { get; set; }


        #endregion
    }
    public class EditUserBaseInfomationResponseDto : BaseResponseDto<StringPayload>
    { }
}
