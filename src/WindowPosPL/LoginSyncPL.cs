/*
 * Holds the data shapes for the login reply, an app version record, sync counts, product lines
 * with their taxes, customer addresses, employees, the own outlet, outlet settings and state
 * names. ProductPL nests a ProductTaxPL list, and BuyerCompanyShipmentTBPLWinow nests deduction
 * and tax-number lists. productWithTagsTBPL extends productWithTagsCls from ReportPL.cs. Most
 * ProductPL amounts are strings, while PromoDiscount and ProductTaxPL.taxPercent are decimals, so
 * arithmetic across them needs parsing first.
 */
using System;
using System.Collections.Generic;

namespace WindowPosPL
{
    /// <summary>Reply of CheckLoginPOSN; copied into Properties.Settings at login.</summary>
    public class LoginPL
    {
        public string accessRoles { get; set; }
        /// <summary>
        /// A string, with the same name and type on SettingsTBPL.
        /// </summary>
        public string allowPOSBillingNumbers { get; set; }
        public int buyerCompanyShipmentTBSr { get; set; }
        /// <summary>
        /// DayEndDate and licenseExpiryDate are non-nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DayEndDate { get; set; }
        public bool DayEndStatus { get; set; }
        public bool isCreditSale { get; set; }
        public bool isEditRateOn { get; set; }
        public bool isIPAddresLogin { get; set; }
        /// <summary>
        /// The only nullable flag here; null is a distinct third state from false.
        /// </summary>
        public bool? isNarationAllowed { get; set; }
        public bool isOTCOn { get; set; }
        public bool isOTPOn { get; set; }
        public bool isoverSelling { get; set; }
        public bool isSalePersonSelf { get; set; }
        public bool isSellLoosItemOn { get; set; }
        public bool isShowMRPOn { get; set; }
        public DateTime licenseExpiryDate { get; set; }
        public string LoginID { get; set; }
        public int LoginIntStatus { get; set; }
        public string loginIps { get; set; }
        public bool LoginSuccess { get; set; }
        public string Mobile { get; set; }
        public string Name { get; set; }
        public string SmsTokenKey { get; set; }
        public int Userid { get; set; }
    }

    public class AppversionPL
    {
        public string AppUrl { get; set; }
        /// <summary>
        /// Being decimal, version values compare numerically: 12 is greater than 9, whereas as
        /// strings "12" would sort before "9".
        /// </summary>
        public decimal updateType { get; set; }
        public decimal versionCode { get; set; }
    }

    /// <summary>Server counts (Product, Employee, buyerCount...) and the local sync row (dates, local counts).</summary>
    public class ProductSyncCountPL
    {
        /// <summary>
        /// Nullable int here, but a plain int on ProductPL.
        /// </summary>
        public int? availableStock { get; set; }
        public int buyerCount { get; set; }
        public int Employee { get; set; }
        public bool isSyncRequired { get; set; }
        /// <summary>
        /// The three sync dates are strings, so comparing them as dates means parsing them first.
        /// </summary>
        public string LastSyncDate { get; set; }
        public string LastSyncDateParty { get; set; }
        public string LastSyncDateTeam { get; set; }
        public int Product { get; set; }
        public int ProductOnPos { get; set; }
        public int TotalBuyerCountOffline { get; set; }
        public int TotalEmpCount { get; set; }
    }

    public class ProductPL
    {
        public int availableStock { get; set; }
        public string BillAmt { get; set; }
        public string Cgst { get; set; }
        public string CgstAmt { get; set; }
        /// <summary>
        /// Discount is text while PromoDiscount is a decimal, so the two discounts need different
        /// handling before they can be added.
        /// </summary>
        public string Discount { get; set; }
        public string HsnSac { get; set; }
        public string Igst { get; set; }
        public string IgstAmt { get; set; }
        public int ItemType { get; set; }
        public string MRP { get; set; }
        public string Narration { get; set; }
        public string NetAmt { get; set; }
        /// <summary>
        /// Not initialised; stays null until assigned.
        /// </summary>
        public List<ProductTaxPL> objPrdTax { get; set; }
        public int ProdID { get; set; }
        public int productBatchTBSr { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public int ProductSr { get; set; }
        public decimal PromoDiscount { get; set; }
        public string Quantity { get; set; }
        public string Sgst { get; set; }
        public string SgstAmt { get; set; }
        public string stkRefRefSr { get; set; }
        public string stkRefSr { get; set; }
        public string TotalPrice { get; set; }
        public string TtQty { get; set; }
        public string UnitType { get; set; }
    }

    public class ProductTaxPL
    {
        public string HsnSac { get; set; }
        public string productID { get; set; }
        public string taxAmt { get; set; }
        public int taxFor { get; set; }
        public string taxName { get; set; }
        /// <summary>
        /// The only decimal in this row; taxAmt is text.
        /// </summary>
        public decimal taxPercent { get; set; }
        public string UnitType { get; set; }
    }

    /// <summary>A tagged (serial-numbered) piece of a product.</summary>
    public class productWithTagsTBPL : productWithTagsCls
    {
        public string narration { get; set; }
        public int sr { get; set; }
    }

    /// <summary>A customer address (buyer company shipment row).</summary>
    public class BuyerCompanyShipmentTBPL
    {
        public string category { get; set; }
        public string cityName { get; set; }
        public string CustEmail { get; set; }
        public string CustMobile { get; set; }
        public string CustName { get; set; }
        public string DisplayName { get; set; }
        public string fieldValueTxt { get; set; }
        public string outletName { get; set; }
        public string pincode { get; set; }
        public string shipmentAddress { get; set; }
        public int sr { get; set; }
        public string stateName { get; set; }
    }

    /// <summary>An employee / sales person.</summary>
    public class AutoFillUserInfoCls
    {
        public string designation { get; set; }
        public string LoginID { get; set; }
        public string Mobile { get; set; }
        public string Name { get; set; }
        /// <summary>Sent with the synced employees; checked by DbConnection.getEmpLoyeeCalid for an offline login.</summary>
        public string Password { get; set; }
        public int UserID { get; set; }
    }

    /// <summary>The own outlet, with its deductions and tax numbers.</summary>
    public class BuyerCompanyShipmentTBPLWinow
    {
        public string billingEmailID { get; set; }
        public string cityName { get; set; }
        public string fieldValueTxt { get; set; }
        public string helpLineNo { get; set; }
        public bool isDayEnded { get; set; }
        public bool isEditRate { get; set; }
        public string location { get; set; }
        /// <summary>
        /// Both nested lists start null until assigned.
        /// </summary>
        public List<myCompanyDeductionTB> objDeduc { get; set; }
        public List<GSTtaxPL> objTax { get; set; }
        public string OutletLogo { get; set; }
        public string outletName { get; set; }
        public string pincode { get; set; }
        public string shippingAddress { get; set; }
        public int sr { get; set; }
        public string stateName { get; set; }
        public string termsNConditions { get; set; }
        /// <summary>
        /// A DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime TodayDate { get; set; }
    }

    /// <summary>An outlet deduction; valueType 0 = percent, otherwise a fixed value.</summary>
    public class myCompanyDeductionTB
    {
        public string taxName { get; set; }
        public decimal taxValue { get; set; }
        public int valueType { get; set; }
    }

    /// <summary>An outlet tax number (stored with AddShippingNCmpAdressTBTaxes, read by getOutletTax).</summary>
    public class GSTtaxPL
    {
        /// <summary>
        /// Uses fieldValueTxt, whereas billingBranchTaxNTB names its value member fieldValue.
        /// </summary>
        public string fieldName { get; set; }
        public string fieldValueTxt { get; set; }
    }

    public class SettingsTBPL
    {
        public string allowPOSBillingNumbers { get; set; }
        /// <summary>
        /// AutoPrint, DefaultBillType and SalePerson are plain ints, so each defaults to 0 when
        /// unset.
        /// </summary>
        public int AutoPrint { get; set; }
        public int DefaultBillType { get; set; }
        public int SalePerson { get; set; }
    }

    public class StateLstPL
    {
        public string State { get; set; }
    }

    public class BarCodeListPL
    {
    }
}
