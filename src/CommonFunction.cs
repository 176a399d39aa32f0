/*
 * Static helpers for the POS client. ConvertMyDecimalword spells amounts in words with Indian
 * grouping, built from three digit-word lookups. GST numbers and email addresses are checked
 * against regexes that are compiled once when the class initializes, and two scanners check
 * whether text is numeric. Several lookups turn document and payment codes into labels, and one
 * turns labels back into codes. RunWhenIdle starts a BackgroundWorker now, or after its current
 * run if it is busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace VellaZa
{
    public class CommonFunction
    {
        /// <summary>
        /// Read from settings once, at type initialization. BASE_URL is plain concatenation, so no
        /// '/' is inserted between BASE and the API folder.
        /// </summary>
        public static string BASE = Properties.Settings.Default.ApiBase;
        public static string BASE_URL = BASE + "WindowPOSApi/";
        /// <summary>
        /// Static field initializers run in textual order before any static member is used. Each
        /// regex is built once and reused by every validation call.
        /// </summary>
        private static Regex ValidGSTRegex = CreateValidGSTRegex();
        private static Regex ValidEmailRegex = CreateValidEmailRegex();

        /// <summary>
        /// Gives the word for a single digit from 1 to 9. Zero and any other value give an empty
        /// string, which callers rely on when a ones digit is zero.
        /// </summary>
        private static string getNumberString(int num)
        {
            string numberToWord = string.Empty;
            switch (num)
            {
                case 1:
                    numberToWord = "One";
                    break;
                case 2:
                    numberToWord = "Two";
                    break;
                case 3:
                    numberToWord = "Three";
                    break;
                case 4:
                    numberToWord = "Four";
                    break;
                case 5:
                    numberToWord = "Five";
                    break;
                case 6:
                    numberToWord = "Six";
                    break;
                case 7:
                    numberToWord = "Seven";
                    break;
                case 8:
                    numberToWord = "Eight";
                    break;
                case 9:
                    numberToWord = "Nine";
                    break;
            }
            return numberToWord;
        }
        /// <summary>
        /// Gives the tens word for a tens digit from 2 to 9. Zero, 1 and other values give an empty
        /// string, because 10 to 19 are produced by getNumberStringteen or by a literal "Ten".
        /// </summary>
        private static string getNumberStringty(int num)
        {
            string numberToWord = string.Empty;
            switch (num)
            {
                case 2:
                    numberToWord = "Twenty";
                    break;
                case 3:
                    numberToWord = "Thirty";
                    break;
                case 4:
                    numberToWord = "Fourty";
                    break;
                case 5:
                    numberToWord = "Fifty";
                    break;
                case 6:
                    numberToWord = "Sixty";
                    break;
                case 7:
                    numberToWord = "Seventy";
                    break;
                case 8:
                    numberToWord = "Eighty";
                    break;
                case 9:
                    numberToWord = "Ninty";
                    break;
            }
            return numberToWord;
        }

        /// <summary>
        /// Takes the ones digit of a number from 11 to 19, not the whole number: 1 gives "Eleven".
        /// An input of 0 returns empty, which is why callers test for a zero ones digit and write
        /// "Ten" themselves.
        /// </summary>
        private static string getNumberStringteen(int num)
        {
            string numberToWord = string.Empty;
            switch (num)
            {
                case 1:
                    numberToWord = "Eleven";
                    break;
                case 2:
                    numberToWord = "Twelve";
                    break;
                case 3:
                    numberToWord = "Thirteen";
                    break;
                case 4:
                    numberToWord = "Fourteen";
                    break;
                case 5:
                    numberToWord = "Fifteen";
                    break;
                case 6:
                    numberToWord = "Sixteen";
                    break;
                case 7:
                    numberToWord = "Seventeen";
                    break;
                case 8:
                    numberToWord = "Eighteen";
                    break;
                case 9:
                    numberToWord = "Ninteen";
                    break;
            }
            return numberToWord;
        }

        /// <summary>
        /// Walks the digits from the most significant down and breaks out once the remaining digits
        /// add nothing. For 123456: i=5 writes "One Lacs ". i=4 sees a 2 with a nonzero digit
        /// below, so it writes only "Twenty ". i=3 writes "Three Thousand ", i=2 writes "Four
        /// Hundred ", and i=1 writes "Fifty Six " and breaks. The result keeps a trailing space.
        /// </summary>
        public static string ConvertMyDecimalword(decimal numberDec)
        {
            // Values that round to a billion or more fall back to plain digits, keeping the int
            // cast and the group names below in range.
            if (Math.Round(numberDec) >= 1000000000)
            {
                return numberDec.ToString();
            }

            // Math.Round rounds midpoints to even by default, so 12.5 gives 12 and 13.5 gives 14.
            // Any fractional part never reaches the words.
            int num = (int)Math.Round(numberDec);

            // Covers 0 to 9 and every negative value. Zero and negatives return an empty string,
            // because getNumberString has no word for them.
            if (num < 10)
            {
                return CommonFunction.getNumberString(num);
            }
            // t is set to 1 after a teen word or "Ten" at a ten-thousand, ten-lakh or ten-crore
            // digit. It tells the next, lower pass to write only its group name instead of a digit
            // word.
            int t = 0;

            // restNonZero flags that this digit or a lower one is nonzero. It is cleared after a
            // group word is written, but when the current digit is zero it stays set and carries
            // into later passes.
            int restNonZero = 0;

            string numword = String.Empty;

            // Indexed by power of ten, matching the reversed digit array. For example, index 5
            // ("Lacs") names the digit worth 100000.
            string[] placeNames = new string[]
            {
                "Ones",
                "Ten",
                "Hundred",
                "Thousand",
                "Ten Thousand",
                "Lacs",
                "Tenlacs",
                "Crore",
                "Tencrore",
            };

            string number_str = num.ToString();

            char[] chararray = number_str.ToCharArray();

            // After reversing, chararray[i] is the digit worth 10^i, so index i matches placeNames[i].
            Array.Reverse(chararray);

            // Each pass handles one digit, but the tens-of-group branches also read the digit just
            // below. The i == 1 branch always ends the loop after spelling the last two digits.
            for (int i = chararray.Length - 1; i >= 0; i--)
            {
                // True for i = 4, 6 and 8, the tens digits of the thousand, lakh and crore groups.
                // Each of these is read together with the digit below it.
                if (i % 2 == 0 && i > 2)
                {
                    if (int.Parse(chararray[i].ToString()) > 1)
                    {
                        // When the lower digit is 0, the group name is written here, so 20000
                        // gives "Twenty Thousand ". The next pass then finds an all-zero remainder
                        // and breaks.
                        if (int.Parse(chararray[i - 1].ToString()) == 0)
                        {
                            numword = numword + CommonFunction.getNumberStringty(int.Parse(chararray[i].ToString())) + " " + placeNames[i - 1] + " ";
                        }
                        else
                        {
                            // When the lower digit is nonzero, only the tens word is written here.
                            // The next pass, with t still 0, appends that digit's word and its
                            // group name.
                            numword = numword + CommonFunction.getNumberStringty(int.Parse(chararray[i].ToString())) + " ";
                        }
                    }
                    else if (int.Parse(chararray[i].ToString()) == 1)
                    {
                        if (int.Parse(chararray[i - 1].ToString()) == 0)
                        {
                            numword = numword + "Ten ";
                        }
                        else
                        {
                            numword = numword + CommonFunction.getNumberStringteen(int.Parse(chararray[i - 1].ToString())) + " ";
                        }
                        t = 1;
                    }
                }
                else
                {
                    // Reached at i == 1 unless the loop has already broken, so the last two digits
                    // are spelled together here.
                    if (i == 1 || i == 0)
                    {
                        if (int.Parse(chararray[i].ToString()) > 1)
                        {
                            // Writes the tens word and then the ones word: 56 gives "Fifty Six ".
                            // A zero ones digit adds an empty word, so 50 gives "Fifty  ".
                            numword = numword + CommonFunction.getNumberStringty(int.Parse(chararray[i].ToString())) + " " + CommonFunction.getNumberString(int.Parse(chararray[0].ToString())) + " ";
                            break;
                        }
                        else if (int.Parse(chararray[i].ToString()) == 1)
                        {
                            if (int.Parse(chararray[i - 1].ToString()) == 0)
                            {
                                numword = numword + "Ten ";
                                break;
                            }
                            else
                            {
                                numword = numword + CommonFunction.getNumberStringteen(int.Parse(chararray[i - 1].ToString())) + " ";
                                break;
                            }
                        }
                        else
                        {
                            // When the tens digit is 0, only the ones digit is written, or nothing
                            // if it is also 0. So 305 ends with "Five " and 300 adds nothing after
                            // "Three Hundred ".
                            if (int.Parse(chararray[i - 1].ToString()) == 0)
                            {
                                break;
                            }
                            else
                            {
                                numword = numword + CommonFunction.getNumberString(int.Parse(chararray[i - 1].ToString())) + " ";
                                break;
                            }
                        }
                    }
                    else if (t == 0)
                    {

                        // Scans this and all lower digits; restNonZero is set if any is nonzero, and
                        // the loop ends early once the remainder is all zeros.
                        for (int h = i; h >= 0; h--)
                        {
                            if (int.Parse(chararray[h].ToString()) != 0)
                            {
                                restNonZero = 1;
                            }
                        }


                        // A zero digit with nonzero digits below it writes nothing and reaches the
                        // continue with restNonZero still set. 20500 does this at i = 3.
                        if (restNonZero == 1 && int.Parse(chararray[i].ToString()) != 0)
                        {
                            numword = numword + CommonFunction.getNumberString(int.Parse(chararray[i].ToString())) + " " + placeNames[i] + " ";
                            restNonZero = 0;
                        }
                        else if (restNonZero == 0)
                        {

                            // Nothing nonzero remains at or below this digit, so the words are
                            // complete. For 1000 the loop stops at i = 2, after "One Thousand ".
                            restNonZero = 0;
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        // Finishes a teen word started one pass earlier by writing the group name
                        // for this place (3, 5 or 7) and clearing t. This digit was already spoken
                        // inside the teen word, and the leading space leaves a double space, as in
                        // "Fifteen  Thousand ".
                        numword = numword + " " + placeNames[i] + " ";
                        t = 0;
                    }

                }
            }
            return numword;

        }

        private static Regex CreateValidGSTRegex()
        {
            // Matches fifteen characters: two digits, five letters, four digits, one letter, a
            // digit 1 to 9 or a letter, a literal Z, then a digit or letter. Because of
            // IgnoreCase, lowercase input matches too, including a lowercase z.
            string GSTPattern = "^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z]{1}[1-9A-Z]{1}Z[0-9A-Z]{1}$";
            return new Regex(GSTPattern, RegexOptions.IgnoreCase);
        }
        
        public static bool GSTIsValid(string GST)
        {            
            // Null or empty input is rejected before the regex runs. No trimming is done, so with
            // the ^ and $ anchors, surrounding spaces make an otherwise valid number fail.
            if (string.IsNullOrEmpty(GST))
                return false;
            bool valid = ValidGSTRegex.IsMatch(GST);            
            return valid;
        }

        public static bool EmailIsValid(string emailAddress)
        {
            // Null or empty input returns false. Any other input must match the whole anchored
            // pattern, so leading or trailing whitespace fails.
            if (String.IsNullOrEmpty(emailAddress))
                return false;
            bool valid = ValidEmailRegex.IsMatch(emailAddress);
            return valid;
        }

        private static Regex CreateValidEmailRegex()
        {
            // The local part is either a quoted string, where a quote, backslash or CR must be
            // escaped, or unquoted characters in which a dot may not start the part, follow
            // another dot, or end it. The domain must start with a letter or digit, contain a dot,
            // and continue after that dot with at least two characters that begin and end with a
            // letter.
            string emailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
                + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
                + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
            return new Regex(emailPattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Accepts digits, at most one '.', and at most one '-' in any position; any other
        /// character returns false. For example, "-12.5" gives true while "1.2.3" and "--1" give
        /// false. Char.IsDigit accepts any Unicode decimal digit.
        /// </summary>
        public static bool IsDecimal(string s) 
        {
            if (string.IsNullOrEmpty(s))
                return false;
            // i counts dots and fails as soon as a second one appears. j counts minus signs and is
            // checked only after the loop.
            int i = 0, j = 0;
            foreach (char ch in s.ToCharArray())
            {
                if (ch == '-')
                {
                    j++;
                    continue;
                }
                if (!Char.IsDigit(ch) && ch != '.')
                    return false;
                if (ch == '.')
                    i++;
                if (i > 1)
                    return false;
            }
            if (j > 1)
                return false;
            return s.Length > 0 ? true : false;
        }

        /// <summary>
        /// Expects the exact "Name-code" text, so "Australia-61" gives "61". Any other input,
        /// including null, falls back to "91".
        /// </summary>
        public static string GetCountryCode(string CountryName) 
        {
            switch (CountryName)
            {
                case "India-91":
                    return "91";
                case "Australia-61":
                    return "61";
                case "United Arab Emirates-971":
                    return "971";
                case "United Kingdom-44":
                    return "44";
                case "United States-1":
                    return "1";                    
                default:
                    return "91";
            }
        }

        /// <summary>
        /// Shortens amounts into crore (10^7) or lakh (10^5) units, rounded to two places, and G29
        /// drops trailing zeros. So 25000000 gives "2.5 cr" and 150000 gives "1.5 lac". Exactly
        /// 10000000 is not above the crore bound and gives "100 lac". Values up to 100000, and all
        /// negatives, are returned in full.
        /// </summary>
        public static string AmountToShort(decimal val)
        {
            if(val > 10000000)
                return Math.Round(val/10000000, 2).ToString("G29") + " cr";
            else if (val > 100000)
                return Math.Round(val / 100000, 2).ToString("G29") + " lac";
            return val.ToString("G29");
        }

        /// <summary>
        /// Drops the first four characters when the code is longer than four, so "ABCD1234" gives
        /// "1234". Null, empty and codes of four characters or fewer come back unchanged.
        /// </summary>
        public static string getProdutCodeDigit(string BarCode)
        {
            string _BarCode_Left = BarCode;
            if (!string.IsNullOrEmpty(BarCode) && BarCode.Length > 4)
                _BarCode_Left = BarCode.Remove(0, 4);
            return _BarCode_Left;
        }

        /// <summary>
        /// Parsed with the current culture on every read. Day and month are both 1, so day-first
        /// and month-first cultures give the same value.
        /// </summary>
        public static DateTime checkDateTime
        { 
            get { return Convert.ToDateTime("1-1-2000");}
        }

        /// <summary>
        /// Several codes share a label. Codes 0, 3 and 8 give "Tax Invoice", 1 and 5 give "Proforma
        /// Invoice", 18 and 29 give "Sale Return", and 20 and 27 give "Stock Transfer". An unlisted
        /// code returns its own number as text, so 13 gives "13".
        /// </summary>
        public static string saleInvoiceType(short val)
        {
            switch (val)
            {
                case 0:
                    return "Tax Invoice";
                case 8:
                    return "Tax Invoice";
                case 3:
                    return "Tax Invoice";
                case 1:
                    return "Proforma Invoice";
                case 5:
                    return "Proforma Invoice";
                case 2:
                    return "Payment Receipt";
                case 4:
                    return "TDS Receipt";
                case 6:
                    return "POS Receipt";
                case 7:
                    return "Advance Receipt";
                case 9:
                    return "Quotation";
                case 10:
                    return "Order";
                case 11:
                    return "Purchase Return (Debit Note)";
                case 12:
                    return "Reverse Receipt";
                case 18:
                    return "Sale Return";
                case 24:
                    return "Credit Note";
                case 20:
                    return "Stock Transfer";
                case 21:
                    return "Stock Audit";
                case 22:
                    return "Stock Transfer To Employee";
                case 25:
                    return "Journal Entry";
                case 26:
                    return "Contra Entry";
                case 27:
                    return "Stock Transfer";
                case 28:
                    return "Bounce Order";
                case 29:
                    return "Sale Return";
                case 30:
                    return "Sale Return Receipt";
                case 31:
                    return "Draft";
                default:
                    return val.ToString();
            }
        }

        /// <summary>
        /// Accepts digits with at most one '-' anywhere in the string, and no decimal point. For
        /// example, "-42" gives true and "4.2" gives false.
        /// </summary>
        public static bool IsNumber(string s)
        {
            if (s == null || string.IsNullOrEmpty(s))
                return false;
            int i = 0;
            foreach (char ch in s.ToCharArray())
            {
                if (ch == '-')
                {
                    i++;
                    continue;
                }
                if (!Char.IsDigit(ch))
                    return false;
            }
            if (i > 1)
                return false;
            return s.Length > 0 ? true : false;
        }

        /// <summary>
        /// Any unlisted code, including 0, gives "Unpaid". The labels here have to match the
        /// strings that billPTypeStr accepts.
        /// </summary>
        public static string billPType(short val)
        {
            switch (val)
            {
                case 1:
                    return "Cash";
                case 2:
                    return "Cheque";
                case 3:
                    return "NEFT";
                case 4:
                    return "IMPS";
                case 5:
                    return "UPI";
                case 6:
                    return "Card";
                case 7:
                    return "Net Banking";
                case 8:
                    return "ECS";
                case 9:
                    return "Debit Card";
                case 10:
                    return "NACH";
                case 11:
                    return "RTGS";
                case 12:
                    return "Same Bank";
                case 16:
                    return "Paypal";
                case 21:
                    return "Wallet";
                case 22:
                    return "Split";
                case 24:
                    return "Cash Return";
                case 25:
                    return "Card Void";
                case 26:
                    return "Bank";
                case 27:
                    return "Wallet Refund";
                case 28:
                    return "ICICI Pay";
                case 29:
                    return "Store Credit";
                default:
                    return "Unpaid";
            }
        }

        /// <summary>
        /// Matches labels exactly and case-sensitively. "Credit Card" and "Card" both give 6, so a
        /// round trip through billPType turns "Credit Card" into "Card". "Unpaid" has no case of
        /// its own.
        /// </summary>
        public static int billPTypeStr(string val)
        {
            switch (val)
            {
                case "Cash":
                    return 1;
                case "Cheque":
                    return 2;
                case "NEFT":
                    return 3;
                case "IMPS":
                    return 4;
                case "UPI":
                    return 5;
                case "Credit Card":
                    return 6;
                case "Card":
                    return 6;
                case "Net Banking":
                    return 7;
                case "ECS":
                    return 8;
                case "Debit Card":
                    return 9;
                case "NACH":
                    return 10;
                case "RTGS":
                    return 11;
                case "Same Bank":
                    return 12;
                case "Paypal":
                    return 16;
                case "Wallet":
                    return 21;
                case "Split":
                    return 22;
                case "Cash Return":
                    return 24;
                case "Card Void":
                    return 25;
                case "Bank":
                    return 26;
                case "Wallet Refund":
                    return 27;
                case "ICICI Pay":
                    return 28;
                case "Store Credit":
                    return 29;
                // Unknown or null text default to 1 (Cash).
                default:
                    return 1;
            }
        }
        
        /// <summary>
        /// Matches the name exactly and case-sensitively and returns a two-digit code as text,
        /// keeping any leading zero: "Punjab" gives "03". Unknown names return the single character
        /// "0". "Andhra Pradesh" and "Andrapradesh" give different codes, 28 and 37.
        /// </summary>
        public static string GetStateCode(string val)
        {
            switch (val)
            {
                case "Jammu and Kashmir":
                    return "01";
                case "Himachal Pradesh":
                    return "02";
                case "Punjab":
                    return "03";
                case "Chandigarh":
                    return "04";
                case "Uttarakhand":
                    return "05";
                case "Haryana":
                    return "06";
                case "Delhi":
                    return "07";
                case "Rajasthan":
                    return "08";
                case "Uttar Pradesh":
                    return "09";
                case "Bihar":
                    return "10";
                case "Sikkim":
                    return "11";
                case "Arunachal Pradesh":
                    return "12";
                case "Nagaland":
                    return "13";
                case "Manipur":
                    return "14";
                case "Mizoram":
                    return "15";
                case "Tripura":
                    return "16";
                case "Meghalaya":
                    return "17";
                case "Assam":
                    return "18";
                case "West Bengal":
                    return "19";
                case "Jharkhand":
                    return "20";
                case "Orissa":
                    return "21";
                case "Chhattisgarh":
                    return "22";
                case "Madhya Pradesh":
                    return "23";
                case "Gujarat":
                    return "24";
                case "Daman and Diu":
                    return "25";
                case "Dadar and Nagar Haveli":
                    return "26";
                case "Maharashtra":
                    return "27";
                case "Andhra Pradesh":
                    return "28";
                case "Karnataka":
                    return "29";
                case "Goa":
                    return "30";
                case "Lakshadweep":
                    return "31";
                case "Kerala":
                    return "32";
                case "Tamil Nadu":
                    return "33";
                case "Pondicherry":
                    return "34";
                case "Andaman and Nicobar Islands":
                    return "35";
                case "Telangana":
                    return "36";
                case "Andrapradesh":
                    return "37";                
                default:
                    return "0";
            }
        }
        /// <summary>
        /// Returns true when role equals one entry of the comma-separated list. Entries are not
        /// trimmed and the comparison is case-sensitive, so "admin, sales" matches "admin" but not
        /// "sales".
        /// </summary>
        public static bool checkAccessRole(string accessRoles,string role)
        {
            if (!string.IsNullOrEmpty(accessRoles))
            {
                   string[] roles= accessRoles.Split(',');
                    foreach(string i in roles)
                    {
                        if (i == role)
                        {
                            return true;
                        }
                    }
                    
            }
            return false;
        }
        
        public static string GetAppVersion()
        {
            string version = null;
            try
            {
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string[] result = version.Split('.');
                if (result.Length > 0)
                    version = result[0] + "." + result[1];
            }
            catch (Exception)
            {
                version = "0.00";
            }
            return "V" + version;
        }

        public static string getFilename(string hreflink)
        {
            // The Uri constructor throws UriFormatException for relative or malformed text, and
            // nothing in this method catches it.
            Uri uri = new Uri(hreflink);

            // this will contain filename.txt
            string filename = System.IO.Path.GetFileName(uri.LocalPath);
            return filename;
        }

        /// <summary>
        /// Starts the worker, or, while it is still busy, once its current run has completed.
        /// beforeRun is called just before the start.
        /// </summary>
        public static void RunWhenIdle(BackgroundWorker worker, Action beforeRun)
        {
            // When the worker is idle, beforeRun is called and the worker is started at once, with
            // beforeRun always first.
            if (!worker.IsBusy)
            {
                beforeRun();
                worker.RunWorkerAsync();
                return;
            }
            // The variable is declared before it is assigned so the lambda can refer to itself and
            // unsubscribe, which makes it fire for only one completion.
            RunWorkerCompletedEventHandler handler = null;
            handler = (s, e) =>
            {
                worker.RunWorkerCompleted -= handler;
                // IsBusy is checked again because an earlier RunWorkerCompleted handler may
                // already have restarted the worker, in which case this request is dropped.
                // Several calls made during one run therefore lead to at most one new run.
                if (!worker.IsBusy)
                {
                    beforeRun();
                    worker.RunWorkerAsync();
                }
            };
            worker.RunWorkerCompleted += handler;
        }
    }
}
