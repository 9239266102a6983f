/*
 * Builds the text of one printed sales document from the cart in bll.CartViewModels, the party and
 * tax fields on bll, and the company details. The text is split across seven builder fields:
 * printBuilder0 and printBuilder hold the header, printBuilder1 the title, printBuilder2 the item
 * table and tax summary, printBuilder3 the bill amount, and printBuilder4 and printBuilder5 the
 * footer. The two methods share the header, title, summary, bill amount and footer steps, and
 * differ only in how the item table is laid out. Neither method clears the builders, so new text
 * is appended after whatever they already hold. Both return the cart list unchanged, even when an
 * exception has been shown as a toast.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Print;
using Android.Widget;
using Android.OS;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Plugin.DeviceInfo;
using Android.Content.PM;
using Android.Telephony;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Appends the document using the wide item layout. Names wrap at 40 characters, and each
        /// item gets a second line holding HSN, tax%, MRP, qty, rate and total. OrderNo, Date and
        /// time are printed into the header exactly as given. The return value is the
        /// bll.CartViewModels list itself.
        /// </summary>
        private List<CartViewModel> getPrintItemVATItemSplit(string OrderNo, string Name, string Date, string time)
        {
            // Any exception from parsing or formatting stops the build at that point. The catch
            // shows the message as a long toast. Text appended before the failure stays in the
            // builders.
            try
            {

                // getcompanydetails runs first, and the header lines below read companyname,
                // Address, phone and kgst straight after it.
                getcompanydetails();

                // Running sums over the cart. total (the item totals) feeds the totals row and the
                // sales-order bill amount. TotalAmt (the item Amount values) feeds the bill amount
                // for every other document. TotalQnty feeds the totals row.
                decimal total = 0;
                decimal TotalQnty = 0;
                decimal TotalRate = 0;
                decimal TotalDiscountAmt = 0;
                decimal TotalMRP = 0;
                decimal TotalAmt = 0;

                // printBuilder0 gets two blank lines and then the company name after one space.
                // The rest of the header goes to printBuilder.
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
                printBuilder.Append(phone);
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                for (int i = 0; i < 10; i++)
                {
                    printBuilder.Append(" ");
                }
                // When bll.mtaxmode is "3", kgst prints bare and the StateCode line further down
                // is left out. Any other mode, null included, prefixes kgst with "GSTIN:" and
                // prints the state code.
                if (bll.mtaxmode == "3")
                {
                    printBuilder.Append(kgst);
                }
                else
                { printBuilder.Append("GSTIN:" + kgst); }

                printBuilder.Append("\n");

                printBuilder.Append(".............................................");
                printBuilder.Append("\n");
                printBuilder.Append("Date      : " + Date + "");
                printBuilder.Append("\n");
                // No newline follows the time. After ten spaces, the "MOP : " text continues on
                // the same line as the time.
                printBuilder.Append("Time      : " + time + "");

                for (int i = 0; i < 10; i++)
                {
                    printBuilder.Append(" ");
                }
                // A null strMOP falls back to bll.mMOP. The value is written into the strMOP field
                // itself, so it stays for later calls unless something else resets the field.
                if (strMOP == null)
                {
                    strMOP = bll.mMOP;
                }


                printBuilder.Append("MOP : " + strMOP);
                printBuilder.Append("\n");

                printBuilder.Append("InvNo     : " + OrderNo + "");
                printBuilder.Append("\n");
                printBuilder.Append("Name      : " + bll.mLname + "");
                printBuilder.Append("\n");

                // Each optional party line (Trn No, Address, Phone) prints only when its field is
                // non-null. An empty string still prints the label. The phone line adds no newline
                // of its own.
                if (bll.mGSTIN != null)
                { printBuilder.Append("Trn No    : " + bll.mGSTIN + ""); printBuilder.Append("\n"); }
                if (bll.mtaxmode != "3")
                {
                    string mst = bll.mstate.ToString();
                    printBuilder.Append("StateCode : " + bll.mstate + "");
                    printBuilder.Append("\n");
                }
                if (bll.mpartyaddress != null)
                { printBuilder.Append("Address   :" + bll.mpartyaddress + ""); printBuilder.Append("\n"); }
                if (bll.mpartyphone != null)
                { printBuilder.Append("Phone     : " + bll.mpartyphone + ""); }

                // bll.mParentID chooses the title in printBuilder1. "1" gives TAX INVOICE when
                // bll.mTaxEnabled is 1 and INVOICE otherwise. "14" gives SALES ORDER. Any other
                // value, null included, gives SALES RETURN. The shorter INVOICE is indented by
                // nine spaces instead of six.
                if (bll.mParentID == "1")
                {
                    int blnbatch = obj1.getblnbatchcode();

                    if (bll.mTaxEnabled == 1)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            printBuilder1.Append(" ");
                        }
                        printBuilder1.Append("TAX INVOICE");
                    }
                    else
                    {
                        for (int i = 0; i < 9; i++)
                        {
                            printBuilder1.Append(" ");
                        }
                        printBuilder1.Append("INVOICE");
                    }

                }
                else if (bll.mParentID == "14")
                {
                    for (int i = 0; i < 6; i++)
                    {
                        printBuilder1.Append(" ");
                    }
                    printBuilder1.Append("SALES ORDER");
                }
                else
                {
                    for (int i = 0; i < 6; i++)
                    {
                        printBuilder1.Append(" ");
                    }
                    printBuilder1.Append("SALES RETURN");
                }
                // In this layout the column header takes two lines. The first holds "No ItemName".
                // The second holds hsnCode, tax%, mrp, qty, rate and total after the same
                // three-space indent the item detail lines use.
                printBuilder2.Append("____________________________________________");
                printBuilder2.Append("\n");
                printBuilder2.Append("No");
                printBuilder2.Append(" ");
                printBuilder2.Append("ItemName");
                printBuilder2.Append("\n");

                printBuilder2.Append("");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append("hsnCode");

                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("tax%");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("mrp");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("qty");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("rate");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("total");
                printBuilder2.Append("\n");

                printBuilder2.Append("____________________________________________");
                printBuilder2.Append("\n");

                // Each cart item produces a right-aligned serial, the name (on one or more lines)
                // and one detail line. The running sums are updated in the same pass.
                for (int i = 0; i < bll.CartViewModels.Count; i++)
                {
                    // serialDigits holds the number of digits in the serial. A single-digit serial gets
                    // one leading space, so serials 1 to 99 stay two characters wide.
                    string serialDigits = (i + 1).ToString().Length.ToString();
                    string space = (2 - Convert.ToDecimal(serialDigits)).ToString();

                    if (Convert.ToInt16(serialDigits) == 1)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append(i + 1);
                    printBuilder2.Append(" ");
                    string fullname = bll.CartViewModels[i].Name.ToString();
                    int length = fullname.Length;
                    int remainsLength = 0;
                    // oneLengthItemName is the chunk width. A name of up to 40 characters prints
                    // on one line. A longer name is cut into 40-character pieces, and the last
                    // piece holds whatever remains.
                    int oneLengthItemName = 40;
                    int count = 0;
                    if (length > oneLengthItemName)
                    {
                        List<string> ItemNames = new List<string>();
                        // Each pass takes Substring(j, remainsLength), sets j to 40 * count, and
                        // stops once that reaches the length. The j-- cancels the loop's own j++,
                        // so every chunk starts at a multiple of 40. For a 95-character name the
                        // passes take (0,40), (40,40) and (80,15). For a name of exactly 80 they
                        // take (0,40) and (40,40).
                        for (int j = 0; j <= length; j++)
                        {
                            count++;
                            remainsLength = 40 * count;
                            // The j != 0 test forces the first pass into the else branch, so the
                            // first chunk is always a full 40 characters. For a 50-character name
                            // the chunks are (0,40) and then (40,10).
                            if ((length - remainsLength < 40) && j != 0)
                            {
                                remainsLength = length - (40 * (count - 1));


                                if (remainsLength > 40 && remainsLength != 40)
                                {
                                    remainsLength = 40;
                                }
                                j--;
                            }
                            else
                            {
                                remainsLength = 40;
                                j = oneLengthItemName * (count - 1);
                            }
                            ItemNames.Add(fullname.Substring(j, remainsLength));
                            j = oneLengthItemName * count;
                            if ((oneLengthItemName * count) >= length)
                            {
                                break;
                            }


                        }
                        // Every chunk after the first goes on a new line indented by three spaces.
                        // This lines it up under the first chunk, which follows the two-character
                        // serial and its space. No newline follows the last chunk.
                        int k = 1;
                        for (int o = 0; o < ItemNames.Count; o++)
                        {
                            printBuilder2.Append(ItemNames[o].ToString());
                            if (k < ItemNames.Count)
                            {
                                printBuilder2.Append("\n");
                                printBuilder2.Append(" ");
                                printBuilder2.Append(" ");
                                printBuilder2.Append(" ");
                            }
                            k++;
                        }
                    }
                    else
                    {
                        printBuilder2.Append(bll.CartViewModels[i].Name.ToString());
                        remainsLength = 40 - length;
                    }
                    // The detail line starts with a three-space indent. Fields are padded on the
                    // right to fixed widths: HSN to 11, tax% to 6, MRP to 7, qty to 4 and rate to
                    // 7. Total gets no padding. For example, HSN "1006" is followed by seven
                    // spaces. A value as long as its width or longer gets no padding, so it runs
                    // into the next field and shifts the rest of the line.
                    printBuilder2.Append("\n");
                    printBuilder2.Append("");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(bll.CartViewModels[i].hsncode.ToString());
                    int hsncodeCount = bll.CartViewModels[i].hsncode.ToString().Length;
                    int remHsnCode = 11 - hsncodeCount;
                    for (int j = 0; j < remHsnCode; j++)
                    {
                        printBuilder2.Append(" ");
                    }


                    printBuilder2.Append(bll.CartViewModels[i].TaxPer.ToString());
                    int taxPerCount = bll.CartViewModels[i].TaxPer.ToString().Length;
                    int remTaxPer = 6 - taxPerCount;
                    for (int j = 0; j < remTaxPer; j++)
                    {
                        printBuilder2.Append(" ");
                    }


                    string mrp = bll.CartViewModels[i].mrp.ToString();
                    // MRP, rate and total are reparsed and formatted with the business amount
                    // format before padding, so the padding counts the formatted length. Tax% and
                    // HSN print as stored. Order lines carry no MRP and leave the column blank.
                    if (bll.mParentID != "14")
                    {
                        mrp = decimal.Parse(mrp).ToString(bll.mBIZAMT);
                    }

                    printBuilder2.Append(mrp);
                    int mrpcount = mrp.Length;
                    int remMRP = 7 - mrpcount;

                    for (int j = 0; j < remMRP; j++)
                    {
                        printBuilder2.Append(" ");
                    }


                    // qty is appended directly. Its ToString length decides the padding after it.
                    printBuilder2.Append(bll.CartViewModels[i].qty);
                    string strqty = bll.CartViewModels[i].qty.ToString();
                    int qntycount = strqty.Length;

                    int remQnty = 4 - qntycount;

                    for (int j = 0; j < remQnty; j++)
                    {
                        printBuilder2.Append(" ");
                    }

                    // Rate and total are reparsed from their string form with decimal.Parse under
                    // the current culture. They are then formatted with bll.mBIZAMT, so the
                    // padding counts the formatted text.
                    string strrate = bll.CartViewModels[i].rate.ToString();
                    strrate = decimal.Parse(strrate).ToString(bll.mBIZAMT);

                    int ratecount = strrate.Length;
                    int remRate = 7 - ratecount;

                    printBuilder2.Append(strrate);

                    for (int j = 0; j < remRate; j++)
                    {
                        printBuilder2.Append(" ");
                    }

                    string strTotal = bll.CartViewModels[i].total.ToString();
                    strTotal = decimal.Parse(strTotal).ToString(bll.mBIZAMT);
                    printBuilder2.Append(strTotal);

                    // Every sum reparses the field's text with Convert.ToDecimal. A field whose
                    // text is not a number throws here, and the catch ends the build.
                    total += Convert.ToDecimal(bll.CartViewModels[i].total.ToString());
                    // Qty is summed as a decimal, so a quantity that is not a whole number is
                    // summed too.
                    TotalQnty += Convert.ToDecimal(bll.CartViewModels[i].qty.ToString());
                    TotalRate += Convert.ToDecimal(bll.CartViewModels[i].rate.ToString());
                    TotalDiscountAmt += Convert.ToDecimal(bll.CartViewModels[i].ItemDiscountAmt.ToString());
                    TotalAmt += Convert.ToDecimal(bll.CartViewModels[i].Amount.ToString());


                    printBuilder2.Append("\n");

                }
                // Totals row: the summed quantity after 24 spaces, then the summed item totals
                // after 12 more spaces, formatted with bll.mBIZAMT. A quantity sum such as 3.5
                // keeps its fraction, because it prints as decimal.ToString gives it.
                printBuilder2.Append("\n");
                printBuilder2.Append("____________________________________________");
                printBuilder2.Append("\n");


                for (int i = 0; i < 24; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(TotalQnty);


                for (int i = 0; i < 12; i++)
                {
                    printBuilder2.Append(" ");
                }

                string strTotalAmt = total.ToString();
                strTotalAmt = decimal.Parse(strTotalAmt).ToString(bll.mBIZAMT);
                printBuilder2.Append(strTotalAmt);

                printBuilder2.Append("\n");
                printBuilder2.Append("============================================");
                printBuilder2.Append("\n");
                // Each summary label ends at the same column. Fifteen spaces plus "CashDisc : "
                // plus one space make 27 characters. So do 16 spaces plus "Taxable : " plus 1, 20
                // plus "Tax : " plus 1, and 15 plus "KFC @1%  : " plus 1. Each value is then
                // right-aligned in a 15-character field, so all four values end at column 42.
                for (int i = 0; i < 15; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("CashDisc : ");
                printBuilder2.Append(" ");
                // The cash discount is "0" unless txtcashdisc is non-null. In that case
                // bll.mCashDiscount is parsed instead, so the field's presence decides, not its
                // text. A null or non-numeric mCashDiscount makes decimal.Parse throw, and the
                // catch takes over.
                string cashdisocunt = "0";
                if (txtcashdisc != null)
                {
                    cashdisocunt = bll.mCashDiscount;
                }
                string strcashdisc = decimal.Parse(cashdisocunt).ToString(bll.mBIZAMT);
                int cashDisccount = strcashdisc.Length;
                int remCashDisc = 15 - cashDisccount;
                for (int i = 0; i < remCashDisc; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strcashdisc);

                printBuilder2.Append("\n");
                for (int i = 0; i < 16; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Taxable : ");
                printBuilder2.Append(" ");
                // totaltaxable, totaltax, totalKFC, totalcgst, totalsgst and totaligst are fields
                // that this method reads but never computes. Whatever they hold when it runs is
                // what gets printed.
                string strTotaltaxableam = totaltaxable.ToString();
                strTotaltaxableam = decimal.Parse(strTotaltaxableam).ToString(bll.mBIZAMT);
                int totalcountTax = strTotaltaxableam.Length;
                int remtTaxAmt = 15 - totalcountTax;
                for (int i = 0; i < remtTaxAmt; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strTotaltaxableam);

                printBuilder2.Append("\n");

                for (int i = 0; i < 20; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Tax : ");
                printBuilder2.Append(" ");
                // The tax total prints as totaltax.ToString without bll.mBIZAMT, so its decimals
                // follow the stored value. The same string is parsed again for the bill amount.
                string strTotalTax = totaltax.ToString();
                int totalcount = strTotalTax.Length;
                int remtTax = 15 - totalcount;
                for (int i = 0; i < remtTax; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strTotalTax);

                printBuilder2.Append("\n");

                for (int i = 0; i < 15; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("KFC @1%  : ");
                printBuilder2.Append(" ");
                string strtotalKFC = totalKFC.ToString();
                strtotalKFC = decimal.Parse(strtotalKFC).ToString(bll.mBIZAMT);
                int StrtotalKFCcount = strtotalKFC.Length;
                int remKFC = 15 - StrtotalKFCcount;
                for (int i = 0; i < remKFC; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strtotalKFC);

                printBuilder2.Append("\n");

                // GST block: a header row of CGST%, SGST and IGST, then the values. CGST is padded
                // to 15 after the three-space indent, so the SGST value starts at column 18, under
                // its header. SGST is padded to 13. These values print as stored, without
                // bll.mBIZAMT. No newline follows IGST, so printBuilder2 ends on that line.
                printBuilder2.Append("");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append("CGST%");
                for (int i = 0; i < 10; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("SGST");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append("IGST");
                printBuilder2.Append("\n");


                printBuilder2.Append("");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(totalcgst);
                int gstCountC = totalcgst.ToString().Length;
                int remgstCount = 15 - gstCountC;
                for (int i = 0; i < remgstCount; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(totalsgst.ToString());
                int gstCountS = totalsgst.ToString().Length;
                int remgstCounts = 13 - gstCountS;
                for (int i = 0; i < remgstCounts; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(totaligst.ToString());




                // Bill amount in printBuilder3: TotalAmt formatted with bll.mBIZAMT, plus tax,
                // plus KFC, minus the cash discount, then formatted again. For example, TotalAmt
                // 100, tax 12, KFC 1 and a cash discount of 5 give 108 in the mBIZAMT format. The
                // KFC and discount strings were already formatted, so any rounding that format
                // applies is carried into the sum.
                for (int i = 0; i < 3; i++)
                {
                    printBuilder3.Append(" ");
                }
                printBuilder3.Append("Bill Amt : ");
                printBuilder3.Append(" ");
                string strtotal = TotalAmt.ToString();
                strtotal = decimal.Parse(strtotal).ToString(bll.mBIZAMT);
                strtotal = (Convert.ToDecimal(strtotal) + Convert.ToDecimal(strTotalTax) + Convert.ToDecimal(strtotalKFC) - Convert.ToDecimal(strcashdisc)).ToString();
                strtotal = decimal.Parse(strtotal).ToString(bll.mBIZAMT);

                // The pad is 4 minus the amount's length, so only amounts shorter than four
                // characters get leading spaces. Longer ones print directly after "Bill Amt :  ".
                int totalcounttemp = strtotal.Length;
                int remtTotal = 4 - totalcounttemp;
                for (int i = 0; i < remtTotal; i++)
                {
                    printBuilder3.Append(" ");

                }

                // For sales orders the unformatted sum of item totals prints in place of the
                // computed amount. Tax, KFC and the cash discount therefore do not enter a sales
                // order's bill amount.
                if (bll.mParentID == "14")
                {
                    printBuilder3.Append(total);
                }
                else
                {
                    printBuilder3.Append(strtotal);
                }
                printBuilder3.Append("\n");
                // printBuilder4 holds a rule, a blank line, and the salesman name from prefsq
                // under the key "SalesMan" (with "" as the default). "Received By : " follows on
                // the same line after seven spaces. printBuilder5 holds the thank-you line.
                printBuilder4.Append("============================================");
                printBuilder4.Append("\n");
                printBuilder4.Append("\n");
                printBuilder4.Append("SalesMan : " + prefsq.GetString("SalesMan", ""));


                for (int i = 0; i < 7; i++)
                {
                    printBuilder4.Append(" ");
                }

                printBuilder4.Append("Received By : ");
                printBuilder4.Append("\n");
                printBuilder4.Append("\n");

                for (int i = 0; i < 3; i++)
                {
                    printBuilder5.Append(" ");
                }
                printBuilder5.Append("***!Thank You!***");
                printBuilder5.Append(" ");
                printBuilder5.Append("\n");

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            // The cart list is returned as it is on both the normal path and the exception path.
            // The toast is the only sign of a failure.
            return bll.CartViewModels;

        }

        /// <summary>
        /// Appends the document using the narrow item layout. Names wrap at 18 characters, and qty,
        /// rate and amount follow on the name's last line. Documents other than sales orders
        /// (mParentID "14") also get a tax%, mrp and hsnCode label line and a value line under each
        /// item. The header, title, summary, bill amount and footer match getPrintItemVATItemSplit.
        /// </summary>
        private List<CartViewModel> getPrintItemVAT(string OrderNo, string Name, string Date, string time)
        {
            // A failure anywhere below is shown as a toast. The builders keep whatever was
            // appended before it, and the cart list is still returned.
            try
            {

                getcompanydetails();

                decimal total = 0;
                decimal TotalQnty = 0;
                decimal TotalRate = 0;
                decimal TotalDiscountAmt = 0;
                decimal TotalMRP = 0;
                decimal TotalAmt = 0;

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
                printBuilder.Append(phone);
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                for (int i = 0; i < 10; i++)
                {
                    printBuilder.Append(" ");
                }
                // As in the wide layout, tax mode "3" prints kgst without the "GSTIN:" prefix and
                // skips the StateCode line.
                if (bll.mtaxmode == "3")
                {
                    printBuilder.Append(kgst);
                }
                else
                { printBuilder.Append("GSTIN:" + kgst); }

                printBuilder.Append("\n");

                printBuilder.Append(".............................................");
                printBuilder.Append("\n");
                printBuilder.Append("Date      : " + Date + "");
                printBuilder.Append("\n");
                printBuilder.Append("Time      : " + time + "");

                for (int i = 0; i < 10; i++)
                {
                    printBuilder.Append(" ");
                }
                // The MOP fallback writes into the strMOP field, so a value taken from bll.mMOP
                // persists into later calls.
                if (strMOP == null)
                {
                    strMOP = bll.mMOP;
                }

                
                printBuilder.Append("MOP : " + strMOP);
                printBuilder.Append("\n");
                
                printBuilder.Append("InvNo     : " + OrderNo + "");
                printBuilder.Append("\n");
                printBuilder.Append("Name      : " + bll.mLname + "");
                printBuilder.Append("\n");

                if (bll.mGSTIN != null)
                { printBuilder.Append("Trn No    : " + bll.mGSTIN + ""); printBuilder.Append("\n"); }
                if (bll.mtaxmode != "3")
                {
                    string mst = bll.mstate.ToString();
                    printBuilder.Append("StateCode : " + bll.mstate + "");
                    printBuilder.Append("\n");
                }
                if (bll.mpartyaddress != null)
                { printBuilder.Append("Address   :" + bll.mpartyaddress + ""); printBuilder.Append("\n"); }
                if (bll.mpartyphone != null)
                { printBuilder.Append("Phone     : " + bll.mpartyphone + ""); }

                if (bll.mParentID == "1")
                {
                    int blnbatch = obj1.getblnbatchcode();

                    if (bll.mTaxEnabled == 1)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            printBuilder1.Append(" ");
                        }
                        printBuilder1.Append("TAX INVOICE");
                    }
                    else
                    {
                        for (int i = 0; i < 9; i++)
                        {
                            printBuilder1.Append(" ");
                        }
                        printBuilder1.Append("INVOICE");
                    }

                }
                else if (bll.mParentID == "14")
                {
                    for (int i = 0; i < 6; i++)
                    {
                        printBuilder1.Append(" ");
                    }
                    printBuilder1.Append("SALES ORDER");
                }
                else
                {
                    for (int i = 0; i < 6; i++)
                    {
                        printBuilder1.Append(" ");
                    }
                    printBuilder1.Append("SALES RETURN");
                }
                    // A single header row: No and ItemName, then Qty, Rate and Amount separated by
                    // fixed runs of spaces.
                    printBuilder2.Append("____________________________________________");
                    printBuilder2.Append("\n");
                    printBuilder2.Append("No");
                    printBuilder2.Append(" ");
                    printBuilder2.Append("ItemName");
                    for (int i = 0; i < 11; i++)
                    {
                        printBuilder2.Append(" ");
                    }
                    printBuilder2.Append("Qty");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append("Rate");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append(" ");
                    printBuilder2.Append("Amount");
                    printBuilder2.Append("\n");

                    printBuilder2.Append("____________________________________________");
                    printBuilder2.Append("\n");

                    for (int i = 0; i < bll.CartViewModels.Count; i++)
                    {
                        string serialDigits = (i + 1).ToString().Length.ToString();
                        string space = (2 - Convert.ToDecimal(serialDigits)).ToString();

                        if (Convert.ToInt16(serialDigits) == 1)
                        {
                            printBuilder2.Append(" ");
                        }
                        printBuilder2.Append(i + 1);
                        printBuilder2.Append(" ");
                        string fullname = bll.CartViewModels[i].Name.ToString();
                        int length = fullname.Length;
                        int remainsLength = 0;
                        // Names longer than 18 characters are split into 18-character pieces by
                        // the same chunking loop as the wide layout. A 40-character name gives
                        // (0,18), (18,18) and (36,4), and the last two chunks go on lines indented
                        // by three spaces.
                        int oneLengthItemName = 18;
                        int count = 0;
                        if (length > oneLengthItemName)
                        {
                            List<string> ItemNames = new List<string>();
                            for (int j = 0; j <= length; j++)
                            {
                                count++;
                                remainsLength = 18 * count;
                                if ((length - remainsLength < 18) && j != 0)
                                {
                                    remainsLength = length - (18 * (count - 1));


                                    if (remainsLength > 18 && remainsLength != 18)
                                    {
                                        remainsLength = 18;
                                    }
                                    j--;
                                }
                                else
                                {
                                    remainsLength = 18;
                                    j = oneLengthItemName * (count - 1);
                                }
                                ItemNames.Add(fullname.Substring(j, remainsLength));
                                j = oneLengthItemName * count;
                                if ((oneLengthItemName * count) >= length)
                                {
                                    break;
                                }


                            }
                            int k = 1;
                            for (int o = 0; o < ItemNames.Count; o++)
                            {
                                printBuilder2.Append(ItemNames[o].ToString());
                                if (k < ItemNames.Count)
                                {
                                    printBuilder2.Append("\n");
                                    printBuilder2.Append(" ");
                                    printBuilder2.Append(" ");
                                    printBuilder2.Append(" ");
                                }
                                k++;
                            }
                        }
                        else
                        {
                            printBuilder2.Append(bll.CartViewModels[i].Name.ToString());
                            remainsLength = 18 - length;
                        }
                        // This padding puts qty at character 24 of the line for serials up to 99.
                        // For a short name, remainsLength is 18 minus the length, so 3 + length +
                        // (18 - length + 3) = 24. For a wrapped name, remainsLength is the last
                        // chunk's length, and the indent plus chunk plus 18 - (chunk - 3) also
                        // gives 24. For example, a 25-character name ends with a 7-character chunk
                        // followed by 14 spaces.
                        if (length > 18)
                        {
                            for (int k = 0; k < 18 - (remainsLength - 3); k++)
                            {
                                printBuilder2.Append(" ");
                            }
                        }
                        else
                        {
                            for (int k = 0; k < remainsLength + 3; k++)
                            {
                                printBuilder2.Append(" ");
                            }
                        }


                        // Qty is padded on the right to 3 characters. Rate is then right-aligned
                        // in 5 characters and the line total in 10, both formatted with
                        // bll.mBIZAMT. A formatted rate of "12.50" gets no leading space, and a
                        // total of "125.00" gets four.
                        printBuilder2.Append(bll.CartViewModels[i].qty);
                        string strqty = bll.CartViewModels[i].qty.ToString();
                        int qntycount = strqty.Length;

                        int remQnty = 3 - qntycount;

                        for (int j = 0; j < remQnty; j++)
                        {
                            printBuilder2.Append(" ");
                        }
                        string strrate = bll.CartViewModels[i].rate.ToString();
                        strrate = decimal.Parse(strrate).ToString(bll.mBIZAMT);

                        int ratecount = strrate.Length;
                        int rems = 5 - ratecount;
                        for (int j = 0; j < rems; j++)
                        {
                            printBuilder2.Append(" ");
                        }
                        printBuilder2.Append(strrate);





                        string strTotal = bll.CartViewModels[i].total.ToString();
                        strTotal = decimal.Parse(strTotal).ToString(bll.mBIZAMT);
                        int itemtotalcount = strTotal.Length;
                        int remtotal = 10 - itemtotalcount;


                        for (int j = 0; j < remtotal; j++)
                        {
                            printBuilder2.Append(" ");
                        }



                        printBuilder2.Append(strTotal);

                        total += Convert.ToDecimal(bll.CartViewModels[i].total.ToString());
                        // Qty is summed as a decimal, so a quantity that is not a whole number
                        // is summed too.
                        TotalQnty += Convert.ToDecimal(bll.CartViewModels[i].qty.ToString());
                        TotalRate += Convert.ToDecimal(bll.CartViewModels[i].rate.ToString());
                        TotalDiscountAmt += Convert.ToDecimal(bll.CartViewModels[i].ItemDiscountAmt.ToString());
                        TotalAmt += Convert.ToDecimal(bll.CartViewModels[i].Amount.ToString());

                        // Only documents that are not sales orders get the two extra lines per
                        // item. The value line holds TaxPer, 13 spaces, the raw mrp, five spaces,
                        // and then the HSN code. The MRP here does not pass through bll.mBIZAMT,
                        // and the fixed gaps do not adjust to how wide the values are.
                        if (bll.mParentID != "14")
                        {




                            printBuilder2.Append("\n");

                            printBuilder2.Append("");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");

                            printBuilder2.Append("tax%");
                            for (int k = 0; k < 10; k++)
                            {
                                printBuilder2.Append(" ");
                            }

                            printBuilder2.Append("mrp");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");

                            printBuilder2.Append("hsnCode");
                            printBuilder2.Append("\n");

                            printBuilder2.Append("");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");

                            printBuilder2.Append(bll.CartViewModels[i].TaxPer.ToString());
                            for (int k = 0; k < 13; k++)
                            {
                                printBuilder2.Append(" ");
                            }
                            printBuilder2.Append(bll.CartViewModels[i].mrp);
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(bll.CartViewModels[i].hsncode.ToString());


                        }
                        // Every item ends with a newline, whether or not the extra tax lines were
                        // added.
                        printBuilder2.Append("\n");
                    
                }
                // From here on, the steps match the wide layout: totals row, summary block, GST
                // block, bill amount and footer.
                printBuilder2.Append("\n");
                printBuilder2.Append("____________________________________________");
                printBuilder2.Append("\n");
              

                // The summed quantity starts at character 24, the same column the item quantities
                // use when serials stay at two characters.
                for (int i = 0; i < 24; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(TotalQnty);


                for (int i = 0; i < 12; i++)
                {
                    printBuilder2.Append(" ");
                }

                string strTotalAmt = total.ToString();
                strTotalAmt = decimal.Parse(strTotalAmt).ToString(bll.mBIZAMT);
                printBuilder2.Append(strTotalAmt);

                printBuilder2.Append("\n");
                printBuilder2.Append("============================================");
                printBuilder2.Append("\n");
                for (int i = 0; i < 15; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("CashDisc : ");
                printBuilder2.Append(" ");
                string cashdisocunt = "0";
                // As in the wide layout, a non-null txtcashdisc switches the discount from "0" to
                // a parse of bll.mCashDiscount.
                if (txtcashdisc != null)
                {
                    cashdisocunt = bll.mCashDiscount;
                }
                string strcashdisc = decimal.Parse(cashdisocunt).ToString(bll.mBIZAMT);
                int cashDisccount = strcashdisc.Length;
                int remCashDisc = 15 - cashDisccount;
                for (int i = 0; i < remCashDisc; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strcashdisc);

                printBuilder2.Append("\n");
                for (int i = 0; i < 16; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Taxable : ");
                printBuilder2.Append(" ");
                string strTotaltaxableam = totaltaxable.ToString();
                strTotaltaxableam = decimal.Parse(strTotaltaxableam).ToString(bll.mBIZAMT);
                int totalcountTax = strTotaltaxableam.Length;
                int remtTaxAmt = 15 - totalcountTax;
                for (int i = 0; i < remtTaxAmt; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strTotaltaxableam);

                printBuilder2.Append("\n");

                // The tax total keeps its stored decimals, while the other summary values go
                // through bll.mBIZAMT. All four are right-aligned in 15 characters.
                for (int i = 0; i < 20; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Tax : ");
                printBuilder2.Append(" ");
                string strTotalTax = totaltax.ToString();
                int totalcount = strTotalTax.Length;
                int remtTax = 15 - totalcount;
                for (int i = 0; i < remtTax; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strTotalTax);

                printBuilder2.Append("\n");

                for (int i = 0; i < 15; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("KFC @1%  : ");
                printBuilder2.Append(" ");
                string strtotalKFC = totalKFC.ToString();
                strtotalKFC = decimal.Parse(strtotalKFC).ToString(bll.mBIZAMT);
                int StrtotalKFCcount = strtotalKFC.Length;
                int remKFC = 15 - StrtotalKFCcount;
                for (int i = 0; i < remKFC; i++)
                {
                    printBuilder2.Append(" ");

                }
                printBuilder2.Append(strtotalKFC);

                printBuilder2.Append("\n");

                printBuilder2.Append("");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append("CGST%");
                for (int i = 0; i < 10; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("SGST");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append("IGST");
                printBuilder2.Append("\n");


                printBuilder2.Append("");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                printBuilder2.Append(" ");
                // The CGST, SGST and IGST fields print as stored. Their padding widths of 15 and
                // 13 are counted on the ToString text.
                printBuilder2.Append(totalcgst);
                int gstCountC = totalcgst.ToString().Length;
                int remgstCount = 15 - gstCountC;
                for (int i = 0; i < remgstCount; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(totalsgst.ToString());
                int gstCountS = totalsgst.ToString().Length;
                int remgstCounts = 13 - gstCountS;
                for (int i = 0; i < remgstCounts; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append(totaligst.ToString());




                for (int i = 0; i < 3; i++)
                {
                    printBuilder3.Append(" ");
                }
                printBuilder3.Append("Bill Amt : ");
                printBuilder3.Append(" ");
                // For example, TotalAmt 250, tax 0, KFC 2.50 and no cash discount sum to 252.50
                // before the final mBIZAMT formatting.
                string strtotal = TotalAmt.ToString();
                strtotal = decimal.Parse(strtotal).ToString(bll.mBIZAMT);
                strtotal = (Convert.ToDecimal(strtotal) + Convert.ToDecimal(strTotalTax) + Convert.ToDecimal(strtotalKFC) - Convert.ToDecimal(strcashdisc)).ToString();
                strtotal = decimal.Parse(strtotal).ToString(bll.mBIZAMT);

                int totalcounttemp = strtotal.Length;
                int remtTotal = 4 - totalcounttemp;
                for (int i = 0; i < remtTotal; i++)
                {
                    printBuilder3.Append(" ");

                }

                // Sales orders show the raw sum of item totals here, leaving out tax, KFC and the
                // cash discount.
                if (bll.mParentID == "14")
                {
                    printBuilder3.Append(total);
                }
                else
                {
                    printBuilder3.Append(strtotal);
                }
                printBuilder3.Append("\n");
                printBuilder4.Append("============================================");
                printBuilder4.Append("\n");
                printBuilder4.Append("\n");
                // The salesman comes from prefsq with an empty default, so a missing key prints
                // just "SalesMan : ".
                printBuilder4.Append("SalesMan : " + prefsq.GetString("SalesMan", ""));


                for (int i = 0; i < 7; i++)
                {
                    printBuilder4.Append(" ");
                }

                printBuilder4.Append("Received By : ");
                printBuilder4.Append("\n");
                printBuilder4.Append("\n");

                for (int i = 0; i < 3; i++)
                {
                    printBuilder5.Append(" ");
                }
                printBuilder5.Append("***!Thank You!***");
                printBuilder5.Append(" ");
                printBuilder5.Append("\n");

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            // The same list is returned whether or not the build finished.
            return bll.CartViewModels;

        }

    }
}
