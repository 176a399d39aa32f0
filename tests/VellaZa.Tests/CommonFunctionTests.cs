/*
 * Table-driven tests of CommonFunction's static helpers: amount to words, GST and e-mail checks,
 * decimal and number checks, bill and payment type names, and role matching. No test touches
 * shared state, so each case depends only on its inputs.
 */
using VellaZa;
using Xunit;

namespace VellaZa.Tests
{
    public class CommonFunctionTests
    {
        /// <summary>
        /// Expected strings keep their trailing spaces exactly; single words such as "Seven" have
        /// none. Amounts use the Indian lakh grouping, so 250000 reads as lacs. Zero gives an empty
        /// string.
        /// </summary>
        [Theory]
        [InlineData(7, "Seven")]
        [InlineData(45, "Fourty Five ")]
        [InlineData(1234, "One Thousand Two Hundred Thirty Four ")]
        [InlineData(250000, "Two Lacs Fifty Thousand ")]
        [InlineData(0, "")]
        public void AmountInWordsUsesIndianGrouping(int amount, string words)
        {
            Assert.Equal(words, CommonFunction.ConvertMyDecimalword(amount));
        }

        [Fact]
        public void AmountInWordsRoundsAndFallsBackToDigits()
        {
            // 13.5 must give the same words as 14, so the test compares against the output for 14
            // rather than a fixed string.
            Assert.Equal(CommonFunction.ConvertMyDecimalword(14), CommonFunction.ConvertMyDecimalword(13.5m));
            // Both amounts come back as plain digits, one above int.MaxValue and one below it.
            Assert.Equal("3000000000", CommonFunction.ConvertMyDecimalword(3000000000m));
            Assert.Equal("1500000000", CommonFunction.ConvertMyDecimalword(1500000000m));
        }

        /// <summary>
        /// Matching ignores case. Changing one character of a valid number, or dropping the last
        /// one, makes it invalid. Empty and null are both false.
        /// </summary>
        [Theory]
        [InlineData("27AAPFU0939F1ZV", true)]
        [InlineData("27aapfu0939f1zv", true)]
        [InlineData("27AAPFU0939F1XV", false)]
        [InlineData("27AAPFU0939F1Z", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void GstNumberCheck(string gst, bool valid)
        {
            Assert.Equal(valid, CommonFunction.GSTIsValid(gst));
        }

        /// <summary>
        /// A leading dot, two dots in a row, and a domain without a dot are each rejected.
        /// </summary>
        [Theory]
        [InlineData("buyer@shop.in", true)]
        [InlineData("first.last@mail.example.com", true)]
        [InlineData(".buyer@shop.in", false)]
        [InlineData("buyer..x@shop.in", false)]
        [InlineData("buyer@shop", false)]
        [InlineData("", false)]
        public void EmailCheck(string email, bool valid)
        {
            Assert.Equal(valid, CommonFunction.EmailIsValid(email));
        }

        /// <summary>
        /// A leading minus is accepted by both checks, but IsNumber accepts no decimal point.
        /// Thousands separators, a second point or a doubled minus fail both checks.
        /// </summary>
        [Theory]
        [InlineData("12.50", true, false)]
        [InlineData("-5", true, true)]
        [InlineData("1.2.3", false, false)]
        [InlineData("1,000", false, false)]
        [InlineData("--1", false, false)]
        [InlineData("", false, false)]
        public void DecimalAndNumberChecks(string text, bool isDecimal, bool isNumber)
        {
            Assert.Equal(isDecimal, CommonFunction.IsDecimal(text));
            Assert.Equal(isNumber, CommonFunction.IsNumber(text));
        }

        /// <summary>
        /// A code with no name, such as 99, comes back as its own digits.
        /// </summary>
        [Theory]
        [InlineData(8, "Tax Invoice")]
        [InlineData(5, "Proforma Invoice")]
        [InlineData(10, "Order")]
        [InlineData(31, "Draft")]
        [InlineData(29, "Sale Return")]
        [InlineData(99, "99")]
        public void BillTypeNames(short code, string name)
        {
            Assert.Equal(name, CommonFunction.saleInvoiceType(code));
        }

        [Fact]
        public void PaymentTypeCodesRoundTripExceptAliases()
        {
            // Each listed code survives code → name → code. The final assertions show name lookups
            // that do not round trip: the alias "Credit Card" gives 6, "Store Credit" gives 29,
            // and null falls back to 1.
            foreach (short code in new short[] { 1, 2, 5, 6, 21, 22, 26 })
                Assert.Equal(code, CommonFunction.billPTypeStr(CommonFunction.billPType(code)));
            Assert.Equal("Unpaid", CommonFunction.billPType(0));
            Assert.Equal(6, CommonFunction.billPTypeStr("Credit Card"));
            Assert.Equal(29, CommonFunction.billPTypeStr("Store Credit"));
            Assert.Equal(1, CommonFunction.billPTypeStr(null));
        }

        /// <summary>
        /// Roles form a comma list matched exactly: no trimming, case-sensitive, and null or empty
        /// never matches.
        /// </summary>
        [Theory]
        [InlineData("slInvcDwn,prdDwn", "prdDwn", true)]
        [InlineData("slInvcDwn, prdDwn", "prdDwn", false)]
        [InlineData("SLINVCDWN", "slInvcDwn", false)]
        [InlineData("", "slInvcDwn", false)]
        [InlineData(null, "slInvcDwn", false)]
        public void AccessRoleMatchesWholeEntries(string roles, string role, bool allowed)
        {
            Assert.Equal(allowed, CommonFunction.checkAccessRole(roles, role));
        }
    }
}
