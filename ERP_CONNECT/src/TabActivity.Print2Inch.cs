/*
 * Builds the plain-text body of a narrow receipt for the cart in bll.CartViewModels, in two
 * layouts: one with BatchCode, Qty, Rate and Amount columns, the other with item names wrapped
 * into 14-character pieces and only Qty and Amount. Neither method returns the text; both append
 * to the shared fields printBuilder0 to printBuilder5 (company name, header block, document title,
 * item table with totals, bill amount, signature line, thank-you line), and neither clears them,
 * so each call adds to whatever they already hold. Both call getcompanydetails first and also read
 * strMOP, totaltaxable, totaltax and the bll fields, which must already describe the current bill.
 * Any exception is shown as a Toast, the builders keep the text written up to that point, and the
 * cart list is returned either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Mono.Data.Sqlite;
using Android.Util;


using Android.Print;
using Android.Runtime;
using AlertDialog = Android.App.AlertDialog;
using Android.Views.InputMethods;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Appends the rated layout, using 32-character rules. Row cells are left-padded to fixed
        /// widths so the columns line up, but values longer than their width push the rest of the
        /// row to the right.
        /// </summary>
        List<CartViewModel> getPrint2InchWithRate(string OrderNo, string Name, string Date, string time)
        {
            try
            {
                // Must run before the appends below because it fills companyname, Address, phone
                // and kgst, which the header reads.
                getcompanydetails();
                decimal tot = 0;
                decimal QTy = 0;
                decimal tchargeamt = 0;
                decimal rat = 0;
                decimal scharg = 0;
                decimal tax = 0;
                decimal disc = 0;
                decimal amt = 0;
                // The company name goes into its own builder after two blank lines and one space,
                // apart from the address block that printBuilder collects.
                printBuilder0.Append("\n");
                printBuilder0.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder0.Append(" ");
                }
                printBuilder0.Append(companyname);
                printBuilder.Append("\n");
                for (int i = 0; i < 5; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(Address);
                printBuilder.Append("\n");
                for (int i = 0; i < 5; i++)
                {
                    printBuilder.Append(" ");
                }
                // C# string concatenation treats a null phone or bll.mMobile as empty, so a
                // missing number leaves only the comma.
                printBuilder.Append(phone + "," + bll.mMobile);

                printBuilder.Append("\n");
                for (int i = 0; i < 7; i++)
                {
                    printBuilder.Append(" ");
                }
                // Tax mode "3" prints kgst with no label. The same mode test below decides whether
                // the StateCode line appears.
                if (bll.mtaxmode == "3")
                {
                    printBuilder.Append(kgst);
                }
                else
                {
                    printBuilder.Append("GSTIN:" + kgst);
                }
                printBuilder.Append("\n");
                printBuilder.Append("................................");             
                printBuilder.Append("\n");         
                // Date and time are dereferenced, so a null argument throws here and the catch
                // below ends the receipt at this point.
                printBuilder.Append("Date      : " + Date.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Time      : " + time.ToString());
                // The Time line has no newline, so seven spaces and the MOP text follow it on the
                // same line, e.g. "Time      : 10:30       MOP : Cash".
                for (int i = 0; i < 7; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("MOP : " + strMOP);
                printBuilder.Append("\n");
                printBuilder.Append("InvNo     : " + OrderNo.ToString());
                printBuilder.Append("\n");
                // A null bll.mLname throws and aborts the rest of the receipt. The GSTIN, address
                // and phone lines below are skipped on null, but an empty string still prints its
                // label.
                printBuilder.Append("Name      : " + bll.mLname.ToString());
                printBuilder.Append("\n");
                if (bll.mGSTIN != null)
                {
                    printBuilder.Append("GSTIN     : " + bll.mGSTIN);
                    printBuilder.Append("\n");
                }
                if (bll.mtaxmode != "3")
                {
                    var str = bll.mstate;
                    printBuilder.Append("StateCode : " + bll.mstate);
                    printBuilder.Append("\n");
                }
                if (bll.mpartyaddress != null)
                {
                    printBuilder.Append("Address   :" + bll.mpartyaddress);
                    printBuilder.Append("\n");
                }
                if (bll.mpartyphone != null)
                {
                    // No newline follows the phone. The header block ends here and the title goes
                    // into printBuilder1.
                    printBuilder.Append("Phone     : " + bll.mpartyphone);
                }
                // printBuilder1 holds only the title, indented two spaces.
                for (int i = 0; i < 2; i++)
                {
                    printBuilder1.Append(" ");
                }
                // mParentID "1" prints TAX INVOICE and "14" SALES ORDER; any other value, null
                // included, prints SALES RETURN.
                if (bll.mParentID == "1")
                {
                    printBuilder1.Append("TAX INVOICE");
                }
                else if (bll.mParentID == "14")
                {
                    printBuilder1.Append("SALES ORDER");
                }
                else
                {
                    printBuilder1.Append("SALES RETURN");
                }
                // The header "No BatchCode   Qty Rate Amount" is 30 characters between two
                // 32-character underscore rules.
                printBuilder2.Append("________________________________");
                printBuilder2.Append("\n");
                printBuilder2.Append("No");
                printBuilder2.Append(" ");
                printBuilder2.Append("BatchCode");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Qty");
                printBuilder2.Append(" ");
                printBuilder2.Append("Rate");
                printBuilder2.Append(" ");
                printBuilder2.Append("Amount");
                printBuilder2.Append("\n");
                printBuilder2.Append("________________________________");
                // Each row opens with a newline and ends with one, which leaves a blank line
                // between rows and another before the closing rule.
                for (int i = 0; i < bll.CartViewModels.Count; i++)
                {
                    printBuilder2.Append("\n");
                    string result, result2;
                    int a;
                    int b;
                    // a is the digit count of the row number. One-digit numbers get a leading
                    // space so that numbers up to 99 fill two columns, e.g. row 3 prints " 3" and
                    // row 12 prints "12". Row 100 takes three columns and shifts its row by one.
                    a = (i + 1).ToString().Length;
                    result = a.ToString();
                    result2 = (2 - (Convert.ToDecimal(result))).ToString();
                    if (Convert.ToInt16(result) == 1)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append(i + 1);
                    printBuilder2.Append(" ");

                    // A null Batchcode throws here, ending the receipt inside the item table.
                    var name = bll.CartViewModels[i].Batchcode.ToString();
                    var strlength = name.Length;
                    var tem = 0;
                    var num = 14;
                    var itration = 0;
                    // Codes longer than 10 characters are cut to at most 14 and followed by one
                    // space. Shorter codes are padded to exactly 10, e.g. "ABC123" gets four
                    // spaces. A 12-character code therefore uses 13 columns and shifts that row's
                    // later cells three to the right.
                    if (strlength > 10)
                    {
                        printBuilder2.Append(name.Substring(0, Math.Min(14, strlength)));
                        printBuilder2.Append(" ");
                    }
                    else
                    {
                        printBuilder2.Append(bll.CartViewModels[i].Batchcode.ToString());
                        var codeLength = bll.CartViewModels[i].Batchcode.ToString().Length;
                        var padding = 10 - codeLength;
                        for (int j = 0; j < padding; j++)
                        {
                            printBuilder2.Append(" ");
                        }
                    }




                    // Two spaces separate the code cell from the quantity.
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(bll.CartViewModels[i].qty.ToString());
                    // The quantity is padded to width 2 only. "5" gets one space, while "150" gets
                    // none and pushes the rate right.
                    a = (bll.CartViewModels[i].qty.ToString().Length);
                    for (b = 0; b < 2 - a; b++)
                    {
                        printBuilder2.Append(" ");
                    }

                    // The rate is parsed from its text and reformatted with the bll.mBIZAMT format
                    // string, then left-padded to 5 characters. With a format such as "0.00", a
                    // rate of 5 becomes "5.00" plus one leading space, and 12.5 becomes "12.50"
                    // with no padding.
                    var rateText = (bll.CartViewModels[i].rate.ToString());
                    rateText = decimal.Parse(rateText).ToString(bll.mBIZAMT);
                    for (int j = 0; j < 5 - rateText.Length; j++)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append(rateText);
                    // The line total is formatted the same way in a 7-character field, e.g.
                    // "125.00" gets one leading space. Longer values are not truncated.
                    var lineTotalText = (bll.CartViewModels[i].total.ToString());
                    lineTotalText = decimal.Parse(lineTotalText).ToString(bll.mBIZAMT);
                    for (int j = 0; j < 7 - lineTotalText.Length; j++)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append(lineTotalText);
                    // Running sums: tot (line totals) and QTy are printed in the footer, amt feeds
                    // BillAmt; rat and disc are summed but not printed.
                    tot += Convert.ToDecimal((bll.CartViewModels[i].total).ToString());
                    // Each field is converted through its text with the current culture, so a
                    // non-numeric value throws FormatException and is caught below.
                    QTy += Convert.ToDecimal((bll.CartViewModels[i].qty).ToString());
                    rat += Convert.ToDecimal((bll.CartViewModels[i].rate).ToString());
                    disc += Convert.ToDecimal((bll.CartViewModels[i].ItemDiscountAmt).ToString());
                    amt += Convert.ToDecimal((bll.CartViewModels[i].Amount).ToString());

                    printBuilder2.Append("\n");
                }
                printBuilder2.Append("\n");
                printBuilder2.Append("________________________________");
                printBuilder2.Append("\n");
                // Footer line: 18 spaces, the summed quantity, five spaces, then the line-total
                // sum. QTy is appended without bll.mBIZAMT, so it keeps the scale of the parsed
                // quantities, e.g. 2 and 3 give "5".
                for (int i = 0; i < 18; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(QTy);
                for (int i = 0; i < 5; i++)
                {
                    printBuilder2.Append(" ");
                }
                var totalText = tot.ToString();
                totalText = decimal.Parse(totalText).ToString(bll.mBIZAMT);
                printBuilder2.Append(totalText);
                printBuilder2.Append("\n");
                printBuilder2.Append("================================");
                printBuilder2.Append("\n");
                for (int i = 0; i < 2; i++)
                {
                    printBuilder2.Append(" ");
                }
                // Each of the CashDisc, Taxable and Tax values is right-aligned in a 15-character
                // field after its label, e.g. "10.00" gets ten leading spaces.
                printBuilder2.Append("CashDisc : ");
                printBuilder2.Append(" ");
                // cashDisc stays "0" only when txtcashdisc is null; otherwise it is bll.mCashDiscount,
                // and a null or empty value there makes decimal.Parse throw.
                var cashDisc = "0";
                if (txtcashdisc != null)
                {
                    cashDisc = bll.mCashDiscount;
                }
                cashDisc = decimal.Parse(cashDisc).ToString(bll.mBIZAMT);
                for (int j = 0; j < 15 - cashDisc.Length; j++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(cashDisc);
                printBuilder2.Append("\n");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Taxable : ");
                printBuilder2.Append(" ");
                // Taxable and Tax come from the totaltaxable and totaltax fields rather than from
                // the cart loop, so those fields must hold this bill's figures before the call.
                var taxableText = totaltaxable.ToString();
                taxableText = decimal.Parse(taxableText).ToString(bll.mBIZAMT);
                for (int j = 0; j < 15 - taxableText.Length; j++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(taxableText);
                printBuilder2.Append("\n");
                for (int i = 0; i < 10; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Tax : ");
                printBuilder2.Append(" ");
                var taxText = totaltax.ToString();
                taxText = decimal.Parse(taxText).ToString(bll.mBIZAMT);
                for (int j = 0; j < 15 - taxText.Length; j++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(taxText);
                printBuilder2.Append("\n");
                // printBuilder3 holds only the bill amount line.
                printBuilder3.Append("BillAmt :");
                // Order rows carry the rate in Amount's place, so an order's bill is its line
                // totals.
                if (bll.mParentID == "14")
                {
                    amt = tot;
                }
                // amt is first rounded to the printed format, then the printed tax is added and
                // the printed cash discount subtracted, so BillAmt agrees with the figures shown.
                // With format "0.00", amt 100, tax "18.00" and discount "5.00" give "113.00". The
                // result itself is not passed through bll.mBIZAMT.
                var am = amt.ToString();
                am = decimal.Parse(am).ToString(bll.mBIZAMT);
                am = (Convert.ToDecimal(am) + Convert.ToDecimal(taxText) - Convert.ToDecimal(cashDisc)).ToString();
                // Padding applies only below 4 characters, so an amount like "113.00" follows
                // "BillAmt :" directly.
                for (int j = 0; j < 4 - am.Length; j++)
                {
                    printBuilder3.Append(" ");
                }
                printBuilder3.Append(am);
                printBuilder3.Append("\n");
                // This 36-character rule goes into printBuilder2, so it follows the Tax line in
                // that builder, not the BillAmt line in printBuilder3.
                printBuilder2.Append("====================================");
                // printBuilder4 gets the SalesMan and Received By line, and printBuilder5 gets the
                // thank-you line.
                printBuilder4.Append("\n");
                printBuilder4.Append("SalesMan : ");
                for (int i = 0; i < 6; i++)
                {
                    printBuilder4.Append(" ");
                }
                printBuilder4.Append("Received By : ");
                printBuilder4.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder5.Append(" ");
                }
                printBuilder5.Append("*!Thank You!*");
                printBuilder5.Append(" ");
                printBuilder5.Append("\n");

            }
            catch (Exception ex)
            {
                // The Toast is the only sign of failure. The builders keep partial text and the
                // method still returns the cart list.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
            // Returns the list held by bll itself, which both methods only read.
            return bll.CartViewModels;
        }
        /// <summary>
        /// Appends the name layout, using 29-character rules. The header, title, totals and footer
        /// match the rated layout except for rule lengths, spacing and the cash-discount source.
        /// Each row shows the item name, the quantity and the formatted line total.
        /// </summary>
        List<CartViewModel> getPrint2Inch(string OrderNo, string Name, string Date, string time)
        {
            try
            {
                getcompanydetails();
                decimal tot = 0;
                decimal QTy = 0;
                decimal tchargeamt = 0;
                decimal rat = 0;
                decimal scharg = 0;
                decimal tax = 0;
                decimal disc = 0;
                decimal amt = 0;
                printBuilder0.Append("\n");
                printBuilder0.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder0.Append(" ");
                }
                printBuilder0.Append(companyname);
                printBuilder.Append("\n");
                for (int i = 0; i < 5; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(Address);
                printBuilder.Append("\n");
                for (int i = 0; i < 5; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(phone + "," + bll.mMobile);

                printBuilder.Append("\n");
                for (int i = 0; i < 7; i++)
                {
                    printBuilder.Append(" ");
                }
                if (bll.mtaxmode == "3")
                {
                    printBuilder.Append(kgst);
                }
                else
                {
                    printBuilder.Append("GSTIN:" + kgst);
                }
                printBuilder.Append("\n");
                // The dotted rule here is 29 characters, against 32 in the rated layout.
                printBuilder.Append(".............................");
                printBuilder.Append("\n");
                printBuilder.Append("Date      : " + Date.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Time      : " + time.ToString());
                for (int i = 0; i < 7; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("MOP : " + strMOP);
                printBuilder.Append("\n");
                printBuilder.Append("InvNo     : " + OrderNo.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Name      : " + bll.mLname.ToString());
                printBuilder.Append("\n");
                if (bll.mGSTIN != null)
                {
                    printBuilder.Append("GSTIN     : " + bll.mGSTIN);
                    printBuilder.Append("\n");
                }
                if (bll.mtaxmode != "3")
                {
                    var str = bll.mstate;
                    printBuilder.Append("StateCode : " + bll.mstate);
                    printBuilder.Append("\n");
                }
                if (bll.mpartyaddress != null)
                {
                    printBuilder.Append("Address   :" + bll.mpartyaddress);
                    printBuilder.Append("\n");
                }
                if (bll.mpartyphone != null)
                {
                    printBuilder.Append("Phone     : " + bll.mpartyphone);
                }
                for (int i = 0; i < 2; i++)
                {
                    printBuilder1.Append(" ");
                }
                if (bll.mParentID == "1")
                {
                    printBuilder1.Append("TAX INVOICE");
                }
                else if (bll.mParentID == "14")
                {
                    printBuilder1.Append("SALES ORDER");
                }
                else
                {
                    printBuilder1.Append("SALES RETURN");
                }
                // The header "No ItemName       Qty  Amount" is exactly 29 characters, matching
                // the rules.
                printBuilder2.Append("_____________________________");
                printBuilder2.Append("\n");
                printBuilder2.Append("No");
                printBuilder2.Append(" ");
                printBuilder2.Append("ItemName");
                for (int i = 0; i < 7; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Qty");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append("Amount");
                printBuilder2.Append("\n");
                printBuilder2.Append("_____________________________");
                for (int i = 0; i < bll.CartViewModels.Count; i++)
                {
                    printBuilder2.Append("\n");
                    string result, result2;
                    int a;
                    int b;
                    a = (i + 1).ToString().Length;
                    result = a.ToString();
                    result2 = (2 - (Convert.ToDecimal(result))).ToString();
                    if (Convert.ToInt16(result) == 1)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append(i + 1);
                    printBuilder2.Append(" ");

                    // A null Name throws here. Names of 14 characters or fewer print whole; longer
                    // ones are split into pieces below.
                    var name = bll.CartViewModels[i].Name.ToString();
                    var strlength = name.Length;
                    var tem = 0;
                    var num = 14;
                    var itration = 0;
                    if (strlength > 14)
                    {
                        List<string> list = new List<string>();
                        // Cuts the name into 14-character pieces plus a shorter remainder. For
                        // length 30, pass 1 takes 0–13, pass 2 takes 14–27, and pass 3 takes the
                        // last 2 characters from index 28. For length 28, two pieces of 14 result.
                        for (int j = 0; j <= strlength; j++)
                        {
                            itration++;
                            tem = 14 * itration;
                            // On the last pass tem becomes the leftover length, and j-- cancels
                            // the loop's j++ so that j = 14*itration set below is the real start.
                            // Without it the start would skip one character. A full piece starts
                            // at 14*(itration-1) as well.
                            if ((strlength - tem) < 14 && j != 0)
                            {
                                tem = strlength - 14 * (itration - 1);
                                // Caps a piece at 14 characters. For length 30, the second pass
                                // computes 16 characters left after index 14, so it takes 14 and
                                // leaves 2 for a third pass.
                                if (tem > 14 && tem != 14)
                                {
                                    tem = 14;
                                }
                                j--;
                            }
                            else
                            {
                                tem = 14;
                                j = num * (itration - 1);
                            }
                            list.Add(name.Substring(j, tem));

                            j = num * itration;
                            // Stops once the pieces taken so far cover the whole name.
                            if ((14 * itration) >= strlength)
                            {
                                break;
                            }
                        }
                        var pieceNumber = 1;
                        // Pieces are joined by a newline and three spaces, so continuation lines
                        // start under the first character of the name, after the two-digit number
                        // and its space.
                        for (int j = 0; j < list.Count; j++)
                        {
                            printBuilder2.Append(list[j].ToString());
                            if (pieceNumber < list.Count)
                            {
                                printBuilder2.Append("\n");
                                printBuilder2.Append(" ");
                                printBuilder2.Append(" ");
                                printBuilder2.Append(" ");
                            }
                            pieceNumber++;
                        }
                    }
                    else
                    {
                        printBuilder2.Append(bll.CartViewModels[i].Name.ToString());
                        tem = 14 - strlength;
                    }
                       
                    // For a wrapped name, tem holds the last piece's length, and 17 - tem spaces
                    // follow it. For a short name, tem is 14 - length, and tem + 3 spaces follow.
                    // Either way the quantity starts 20 columns into its line, e.g. "Tea" gets 14
                    // spaces and a 2-character last piece gets 15.
                    if (strlength > 14)
                    {
                        for (int j = 0; j < 14 - (tem - 3); j++)
                        {
                            printBuilder2.Append(" ");
                        }
                    }
                    else
                    {
                        for (int j = 0; j < tem + 3; j++)
                        {
                            printBuilder2.Append(" ");
                        }
                    }
                    // The quantity is padded to width 2, then the line total goes in a 7-character
                    // field formatted with bll.mBIZAMT. This layout has no rate column.
                    printBuilder2.Append(bll.CartViewModels[i].qty.ToString());
                    a = (bll.CartViewModels[i].qty.ToString().Length);
                    for (b = 0; b < 2 - a; b++)
                    {
                        printBuilder2.Append(" ");
                    }

                    var lineTotalText = (bll.CartViewModels[i].total.ToString());
                    lineTotalText = decimal.Parse(lineTotalText).ToString(bll.mBIZAMT);
                    for (int j = 0; j < 7 - lineTotalText.Length; j++)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append(lineTotalText);
                    tot += Convert.ToDecimal((bll.CartViewModels[i].total).ToString());
                    QTy += Convert.ToDecimal((bll.CartViewModels[i].qty).ToString());
                    rat += Convert.ToDecimal((bll.CartViewModels[i].rate).ToString());
                    disc += Convert.ToDecimal((bll.CartViewModels[i].ItemDiscountAmt).ToString());
                    amt += Convert.ToDecimal((bll.CartViewModels[i].Amount).ToString());

                    // With the row's leading newline, these two trailing newlines leave two blank
                    // lines between rows.
                    printBuilder2.Append("\n");
                    printBuilder2.Append("\n");
                }
                printBuilder2.Append("\n");
                printBuilder2.Append("_____________________________");
                printBuilder2.Append("\n");
                // The quantity sum is indented 20 spaces and the line-total sum follows after two
                // spaces.
                for (int i = 0; i < 20; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(QTy);
                for (int i = 0; i < 2; i++)
                {
                    printBuilder2.Append(" ");
                }
                var totalText = tot.ToString();
                totalText = decimal.Parse(totalText).ToString(bll.mBIZAMT);
                printBuilder2.Append(totalText);
                printBuilder2.Append("\n");
                printBuilder2.Append("=============================");
                printBuilder2.Append("\n");
                for (int i = 0; i < 2; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("CashDisc : ");
                printBuilder2.Append(" ");
                // Here the discount falls back to "0" when bll.mCashDiscount is null. An empty
                // string still makes decimal.Parse throw.
                var cashDisc = "0";
                if (bll.mCashDiscount != null)
                {
                    cashDisc = bll.mCashDiscount;
                }
                cashDisc = decimal.Parse(cashDisc).ToString(bll.mBIZAMT);
                for (int j = 0; j < 15 - cashDisc.Length; j++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(cashDisc);
                printBuilder2.Append("\n");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Taxable : ");
                printBuilder2.Append(" ");
                // As in the rated layout, these values come from the totaltaxable and totaltax
                // fields, not from the loop above.
                var taxableText = totaltaxable.ToString();
                taxableText = decimal.Parse(taxableText).ToString(bll.mBIZAMT);
                for (int j = 0; j < 15 - taxableText.Length; j++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(taxableText);
                printBuilder2.Append("\n");
                for (int i = 0; i < 10; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Tax : ");
                printBuilder2.Append(" ");
                var taxText = totaltax.ToString();
                taxText = decimal.Parse(taxText).ToString(bll.mBIZAMT);
                for (int j = 0; j < 15 - taxText.Length; j++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(taxText);
                printBuilder2.Append("\n");
                printBuilder3.Append("BillAmt :");
                // Order rows carry the rate in Amount's place, so an order's bill is its line
                // totals.
                if (bll.mParentID == "14")
                {
                    amt = tot;
                }
                // Same rounding as the rated layout: formatted amt plus printed tax minus printed
                // cash discount.
                var am = amt.ToString();
                am = decimal.Parse(am).ToString(bll.mBIZAMT);
                am = (Convert.ToDecimal(am) + Convert.ToDecimal(taxText) - Convert.ToDecimal(cashDisc)).ToString();
                for (int j = 0; j < 4 - am.Length; j++)
                {
                    printBuilder3.Append(" ");
                }
                printBuilder3.Append(am);
                printBuilder3.Append("\n");
                // This 31-character closing rule is appended to printBuilder2 after the Tax line.
                printBuilder2.Append("===============================");
                // Unlike the rated layout, the signature line gets a blank line before and after
                // it.
                printBuilder4.Append("\n");
                printBuilder4.Append("\n");
                printBuilder4.Append("SalesMan : ");
                for (int i = 0; i < 6; i++)
                {
                    printBuilder4.Append(" ");
                }
                printBuilder4.Append("Received By : ");
                printBuilder4.Append("\n");
                printBuilder4.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder5.Append(" ");
                }
                printBuilder5.Append("*!Thank You!*");
                printBuilder5.Append(" ");
                printBuilder5.Append("\n");

            }
            catch (Exception ex)
            {
                // Any exception shows its message in a Toast and leaves the partial text in the
                // builders.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
            return bll.CartViewModels;
        }

    }
}
