/*
 * Handles item entry and cart display for a sales screen backed by a local SQLite database reached
 * through bll.connection, which each method opens and closes around its queries. Typing a rate
 * runs KFCCalculation, then inclusivecheck, then display, all sharing actualrate, originalrate,
 * tax and the cess fields; datatable then writes the entered line to temptable. getAllList
 * rebuilds bll.CartViewModels and the running totals from a table chosen by bll flags, or from a
 * remote sales query. bindcategory fills obj.sdata and the tabs in the same order, so
 * TabLayout_TabSelected can use a tab position to index obj.sdata, and bindOfflineSale reuses the
 * cart list to show documents awaiting sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using Mono.Data.Sqlite;
using Android.Views;
using Android.Support.Design.Widget;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Android.Net;
using System.Security.Policy;
using Android.Text;
using System.Data.SqlClient;
using Console = System.Console;
using Android.Hardware.Usb;
using Android.Graphics;
using static Android.Views.ViewGroup;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Saves the entered quantity, rate and discounts for the current ItemID as a temptable row
        /// keyed by ItemId, bll.mLID and bll.mVchID. If a row already has the same quantity text,
        /// nothing is saved. If it has a different quantity, that row is deleted and the insert or
        /// update below runs. Any exception, such as a FormatException from non-numeric text,
        /// closes the connection and shows its message as a toast.
        /// </summary>
        public void datatable()
        {
            try
            {
                // Only blank text and the exact text "0" are rejected here; "0.0" or "00" pass
                // this check. getnoofItems is still called before returning.
                if (txtqty.Text == "" || txtqty.Text == "0")
                {
                    Toast.MakeText(this, "Please Add Atleast One Quantity", ToastLength.Long).Show();
                    getnoofItems();
                    return;
                }
                using (SqliteCommand getcommand = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    getcommand.CommandText = "select _Id,ItemName,qty from  temptable  where ItemId=@ItemId"
                        + " and LID=@LID and VchID=@VchID";
                    getcommand.Parameters.AddWithValue("@ItemId", ItemID);
                    getcommand.Parameters.AddWithValue("@LID", bll.mLID);
                    getcommand.Parameters.AddWithValue("@VchID", bll.mVchID);
                    SqliteDataReader dt = getcommand.ExecuteReader();
                    // The _Id of the matching row is kept so that exactly that row can be deleted
                    // below.
                    if (dt.HasRows)
                    {
                        int id=0;
                        id = Convert.ToInt32(dt["_Id"].ToString());
                        // The comparison is on text, so a stored "2" and an entered "2.0" count as
                        // different and the row is replaced.
                        if (dt["qty"].ToString() == txtqty.Text.ToString())
                        {
                            Toast.MakeText(this, "Item is already added", ToastLength.Long).Show();
                            getcommand.Dispose();
                            bll.connection.Close();
                            return;
                        }
                        getcommand.Dispose();
                        // Deleting the old row lets the insert below store the line again with the
                        // new quantity and current rate and discounts, so the item is not stored
                        // twice for this ledger and voucher.
                        getcommand.CommandText = "delete from temptable  where _Id=@Id";
                        getcommand.Parameters.Clear();
                        getcommand.Parameters.AddWithValue("@Id", id);
                        // The delete statement runs when ExecuteReader is called; the returned
                        // reader is not read.
                        SqliteDataReader executenonquery = getcommand.ExecuteReader();
                    }
                    getcommand.Dispose();
                    bll.connection.Close();
                }
                // Blank discount fields are set to "0" before the insert, because Convert.ToDecimal
                // would fail on "".
                if (txtdiscper.Text == "")
                {
                    txtdiscper.Text = "0";
                }
                if (txtdiscdispaly.Text == "")
                {
                    txtdiscdispaly.Text = "0";
                }
                // qty here is a field of the activity, not the text box. When it is null, a new
                // row is inserted; otherwise the stored quantity of the existing temptable row is
                // updated.
                if (qty == null)
                {
                    using (SqliteCommand cmd = bll.connection.CreateCommand())
                    {
                        bll.connection.Open();
                        cmd.CommandText= "insert into temptable(ItemId,ItemName,Qty,Rate,LID,Lname,VchID,ItemDiscountPer,ItemDiscountAmt,NetAmount)"
                            + "values(@ItemId,@ItemName,@Qty,@Rate,@LID,@Lname,@VchID,@ItemDiscountPer,@ItemDiscountAmt,@NetAmount)";
                        cmd.Parameters.AddWithValue("@ItemId", ItemID.ToString());
                        cmd.Parameters.AddWithValue("@ItemName", ItemName);
                        // Quantity and rate pass through decimal and back to text, so malformed
                        // input throws here, before ExecuteNonQuery, and nothing is inserted.
                        cmd.Parameters.AddWithValue("@Qty", Convert.ToDecimal(txtqty.Text).ToString());
                        cmd.Parameters.AddWithValue("@Rate", Convert.ToDecimal(txtRate.Text).ToString());
                        cmd.Parameters.AddWithValue("@LID", Convert.ToInt32(bll.mLID).ToString());
                        cmd.Parameters.AddWithValue("@Lname", bll.mLname);
                        cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                        cmd.Parameters.AddWithValue("@ItemDiscountPer", Convert.ToDecimal(txtdiscper.Text));
                        cmd.Parameters.AddWithValue("@ItemDiscountAmt", Convert.ToDecimal(txtdiscdispaly.Text));
                        cmd.Parameters.AddWithValue("@NetAmount", Convert.ToDecimal(txtNetAmt.Text));
                        cmd.ExecuteNonQuery();
                        bll.connection.Close();
                    }
                }
                else
                {
                    using (SqliteCommand cmd = bll.connection.CreateCommand())
                    {
                        bll.connection.Open();
                        int id = Convert.ToInt16(ItemID);
                        // This update matches on ItemId and LID only and changes only qty; rate,
                        // discounts and NetAmount keep their stored values.
                        cmd.CommandText = "update temptable set qty=@qty where ItemId=@ItemId and LID=@LID";
                        cmd.Parameters.AddWithValue("@qty", txtqty.Text);
                        cmd.Parameters.AddWithValue("@ItemId", ItemID);
                        cmd.Parameters.AddWithValue("@LID", bll.mLID);
                        // ExecuteReader runs the update; the reader is not used.
                        SqliteDataReader updatequery = cmd.ExecuteReader();
                        cmd.Dispose();
                        bll.connection.Close();

                    }
                }
                // flag is set before txtqty is cleared, so the TextChanged event raised by
                // clearing it skips display() in Txtqty_TextChanged.
                flag = 1;
                txtqty.Text = "";
                
            }
            catch (System.Exception ex)
            {
                // The connection is closed here as well, because an exception can leave it open
                // from any of the blocks above.
                bll.connection.Close();
                string s = ex.Message;
                Toast.MakeText(this, s.ToString(), ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Rebinds the item list to the category of the tapped tab. The position is used directly
        /// as an index into obj.sdata, which relies on bindcategory adding entries and tabs in the
        /// same order. The final "All" tab has code "00", which gives categoryID 0.
        /// </summary>
        private void TabLayout_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {

            try
            {
                txteditItemaname.Text = "";
                bll.searchbtn = false;
                int position = tabLayout.SelectedTabPosition;
                string tabText = tabLayout.GetTabAt(position).Text.ToString();
                // An exception here, for example if obj.sdata has fewer entries than there are
                // tabs, is caught below and the adapter is left unchanged.
                categoryID = Convert.ToInt32(obj.sdata.ElementAt(position).Code.ToString());
                ls.Adapter = new Model6Adapter(this, Resource.Layout.items, getAllNotes());
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Any edit to the discount percentage reruns display(). Errors from it are shown as a
        /// toast instead of leaving the event handler.
        /// </summary>
        private void Txtdiscper_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                display();
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        
    }
        /// <summary>
        /// Recomputes the rate values whenever the rate text changes, and a blank box counts as 0.
        /// Text that is not a decimal throws before either field is assigned, so actualrate and
        /// originalrate keep their previous values and the error is shown.
        /// </summary>
        private void TxtRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                if (txtRate.Text == "")
                {
                    actualrate = 0;
                    originalrate = 0;
                }
                else
                {
                    actualrate = Convert.ToDecimal(txtRate.Text);
                    originalrate = Convert.ToDecimal(txtRate.Text);
                }
                // Order matters: KFCCalculation splits actualrate while it still equals the typed
                // rate, then inclusivecheck may reduce actualrate to its pre-tax value, and
                // display() runs last on the final values.
                KFCCalculation();
                inclusivecheck();
                display();
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// When RateInclusive is "1", turns actualrate from a tax-inclusive price into the pre-tax
        /// rate, rounded to bll.decimalpoint places; otherwise nothing changes. It divides whatever
        /// actualrate currently holds, so callers must first reset actualrate to the entered rate,
        /// as TxtRate_TextChanged does, or the tax is removed twice.
        /// </summary>
        public void inclusivecheck()
        {

            try
            {


                if (RateInclusive == "1")
                {

                    // Example: rate 118 with tax 18 gives 118 / 118 * 100 = 100; rate 100 with tax
                    // 5 gives 95.238..., which rounds to 95.24 at two places.
                    actualrate = actualrate / (100 + Convert.ToDecimal(tax)) * 100;
                    // Math.Round on a decimal with a place count uses banker's rounding, so 2.345
                    // becomes 2.34 at two places.
                    actualrate = System.Math.Round(actualrate, bll.decimalpoint);
                    if (txtRate.Text != "")
                    {
                        // originalrate keeps the rate as typed, so the inclusive price is still
                        // available after actualrate is reduced.
                        originalrate = Convert.ToDecimal(txtRate.Text);
                    }
                    else
                    {
                        originalrate = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
}
        /// <summary>
        /// Splits actualrate into taxable value, tax (TaxKFC) and flood cess (KFC), but only when
        /// bll.mGSTIN is not an empty string. Otherwise all three keep the values from an earlier
        /// call.
        /// </summary>
        public void KFCCalculation()
        {
            try
            {

                if (bll.mGSTIN != "")
                {
                    // Cess-inclusive case, where the rate already contains both tax and cess.
                    // Example: actualrate 119, tax 18, FloodCessPer 1 gives a base of 119 / 119 =
                    // 1, so taxable is 100, TaxKFC 18 and KFC 1, which add back up to 119.
                    if (FloodCessInclusive == 1)
                    {

                        TaxKFC = ((actualrate / (100 + (tax + FloodCessPer))) * (tax));
                        KFC = ((actualrate / (100 + (tax + FloodCessPer))) * (FloodCessPer));
                        taxable = (actualrate / (100 + (tax + FloodCessPer))) * (100);
                    }
                    else
                    {
                        // Cess-exclusive case: only tax is removed from the rate and cess is
                        // worked out on the same base. Example: actualrate 118, tax 18,
                        // FloodCessPer 1 gives taxable 100, TaxKFC 18 and KFC 1, so the three
                        // parts total 119.
                        TaxKFC = (actualrate / (100 + (tax))) * tax;
                        KFC = ((actualrate / (100 + (tax))) * (FloodCessPer));
                        taxable = (actualrate / (100 + (tax))) * (100);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Recomputes the line only while flag is not 1; datatable sets flag to 1 just before
        /// clearing this box.
        /// </summary>
        private void Txtqty_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (flag != 1)
                {
                    display();
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }
        /// <summary>
        /// Builds the cart rows and running totals from one of several sources, chosen by bll
        /// fields. Totals are zeroed first.
        /// </summary>
        List<CartViewModel> getAllList()
        {
            try
            {
                rate = 0;
                totalgross = 0;
                totalRateDisc = 0;
                totalcgst = 0;
                totalsgst = 0;
                totaligst = 0;
                totaltaxable = 0;
                totaltax = 0;
                totalKFC = 0;
                totalNetAmt = 0;

                using (SqliteCommand getcommand = bll.connection.CreateCommand())
                {
                    // Calling Close before Open lets the method start even if an earlier caller
                    // left the connection open.
                    bll.connection.Close();
                    bll.connection.Open();
                    // The source is chosen in this order. bll.mParentID "14" reads OrderTable when
                    // bll.mViewMode is "offlineorder" and temptable otherwise. Next, bll.mclick
                    // "0" reads TABLESALES. Next, bll.msyncsale "2" reads TABLESALESITEMTOSYNC by
                    // invoice number. Anything else reads TABLESALESITEM by ledger and voucher.
                    if (bll.mParentID == "14")
                    {
                        if (bll.mViewMode == "offlineorder")
                        {
                            getcommand.CommandText = "SELECT o._Id,i.ItemName,o.Rate,o.qty,o.ItemID,o.ItemDiscountPer,o.ItemDiscountAmt " +
                            "from  OrderTable o inner join itemtable i on o.ItemID=i.ItemID " +
                            "where o.LID=@LID and OrderNo=@OrderNo";
                            getcommand.Parameters.AddWithValue("@LID", bll.mLID);
                            getcommand.Parameters.AddWithValue("@OrderNo", bll.mOrderNo);
                        }
                        else
                        {
                            getcommand.CommandText = "SELECT _Id,ItemName,Rate,qty,ItemId,ItemDiscountPer,ItemDiscountAmt from temptable where LID=@LID and vchID=@VchID";
                            getcommand.Parameters.AddWithValue("@LID", bll.mLID);
                            getcommand.Parameters.AddWithValue("@VchID", bll.mVchID);
                        }
                        
                    }
                    else if (bll.mclick == "0")
                    {
                        getcommand.CommandText = "SELECT o._Id,i.ItemName,o.Rate,o.qty,o.ItemID "
                              + "from  TABLESALES o inner join TABLEVWSTOCKQTY i on o.ItemID=i.ItemID "
                              + "where o.LID=@LID and OrderNo=@OrderNo order by itemname";
                        getcommand.Parameters.AddWithValue("@LID", bll.mLID);
                        getcommand.Parameters.AddWithValue("@OrderNo", bll.mOrderNo);



                    }
                    else if (bll.msyncsale == "2")
                    {
                        getcommand.CommandText = "select * from TABLESALESITEMTOSYNC where InvNo=@OrderNo order by itemname";
                        getcommand.Parameters.AddWithValue("@OrderNo", bll.mOrderNo);

                    }
                    else
                    {
                        getcommand.CommandText = "SELECT * from TABLESALESITEM "
                            + " where LID=@LID and VchID=@VchID order by itemname";
                        getcommand.Parameters.AddWithValue("@LID", bll.mLID);
                        getcommand.Parameters.AddWithValue("@VchID", bll.mVchID);
                    }
                    SqliteDataReader dt = getcommand.ExecuteReader();
                    bll.CartViewModels.Clear();
                    int id = 0;
                    // When bll.msyncsale is "1", the reader opened above is not read; lines come
                    // from the remote query further down instead.
                    if (bll.msyncsale != "1")
                    {

                               if (dt.HasRows)
                        {
                            while (dt.Read())
                            {
                                decimal temprate = 0;
                                decimal lineamount = 0;
                                // For parent "14", only rate and totalRateDisc are accumulated.
                                // The tax and net totals stay zero, and most CartViewModel fields
                                // are passed blank.
                                if (bll.mParentID == "14")
                                {
                                    decimal ItemRate = Convert.ToDecimal(dt["Rate"].ToString());
                                    decimal qty = Convert.ToDecimal(dt["qty"].ToString());
                                    if (dt["ItemDiscountAmt"].ToString() != "")
                                    {
                                        totalRateDisc = totalRateDisc + Convert.ToDecimal(dt["ItemDiscountAmt"].ToString());
                                        rate = rate - Convert.ToDecimal(dt["ItemDiscountAmt"].ToString());
                                    }

                                    // Example: qty 3 at rate 2.345 gives 7.035, which rounds away
                                    // from zero to 7.04. With a discount amount of 0.50, this row
                                    // adds 6.54 to rate, while the row itself shows 7.04.
                                    temprate = qty * ItemRate;
                                    lineamount = decimal.Round(temprate, 2, MidpointRounding.AwayFromZero);
                                    rate = rate + lineamount;
                                    // id is the 1-based position in the list, not the table's _Id.
                                    id = id + 1;
                                    bll.CartViewModels.Add(new CartViewModel(id.ToString(), dt["ItemName"].ToString(), dt["ItemId"].ToString(), dt["qty"].ToString(), dt["Rate"].ToString(),
                                        lineamount.ToString(), "", "", "", dt["ItemDiscountPer"].ToString(), dt["ItemDiscountAmt"].ToString(), "", "", "", "", "", dt["Rate"].ToString(),
                                        "", "", "", "", "", "", "", "", "", "", "", "", "", ""));

                                }
                                else
                                {
                                    id = id + 1;
                                    decimal cgstper = Convert.ToDecimal(dt["CGSTTaxPer"].ToString());

                                    // In this branch the database _Id is passed separately as the
                                    // nineteenth argument. Every total below is summed from the
                                    // stored line values rather than recalculated.
                                    bll.CartViewModels.Add(new CartViewModel(id.ToString(), dt["ItemName"].ToString(), dt["ItemId"].ToString(), dt["Qty"].ToString(), dt["Rate"].ToString(),
                                    dt["INetAmount"].ToString(), dt["TaxPer"].ToString(), dt["TaxAmount"].ToString(), dt["OriginalRate"].ToString(), dt["ItemDiscountPer"].ToString(),
                                    dt["ItemDiscountAmt"].ToString(), dt["RateInclusive"].ToString(), dt["SRate"].ToString(), dt["ITaxableAmount"].ToString(), dt["TaxClassID"].ToString(),
                                    dt["LID"].ToString(), dt["Amount"].ToString(), dt["BatchCode"].ToString(), dt["_Id"].ToString(), dt["CGSTTaxPer"].ToString(), dt["CGSTTaxAmt"].ToString(), dt["SGSTTaxPer"].ToString(), dt["SGSTTaxAmt"].ToString(),
                               dt["IGSTTaxPer"].ToString(), dt["IGSTTaxAmt"].ToString(), dt["BatchUnique"].ToString(), dt["FloodCessInclusive"].ToString(), dt["FloodCessPer"].ToString(), dt["KFCAmt"].ToString(), dt["mrp"].ToString(), dt["hsncode"].ToString()));

                                    // totalgross adds OriginalRate once per row, without
                                    // multiplying by quantity.
                                    totalgross = totalgross + Convert.ToDecimal(dt["OriginalRate"].ToString());
                                    // A blank discount amount is skipped. The other summed columns
                                    // must hold numbers, or Convert.ToDecimal throws and the catch
                                    // at the end of the method stops the loop.
                                    if (dt["ItemDiscountAmt"].ToString() != "")
                                    {
                                        totalRateDisc = totalRateDisc + Convert.ToDecimal(dt["ItemDiscountAmt"].ToString());
                                    }
                                    totalcgst = totalcgst + Convert.ToDecimal(dt["CGSTTaxAmt"].ToString());
                                    totalsgst = totalsgst + Convert.ToDecimal(dt["SGSTTaxAmt"].ToString());
                                    totaligst = totaligst + Convert.ToDecimal(dt["IGSTTaxAmt"].ToString());
                                    totaltaxable = totaltaxable + Convert.ToDecimal(dt["ITaxableAmount"].ToString());
                                    totaltax = totaltax + Convert.ToDecimal(dt["TaxAmount"].ToString());
                                    totalKFC = totalKFC + Convert.ToDecimal(dt["KFCAmt"].ToString());
                                    totalNetAmt = totalNetAmt + Convert.ToDecimal(dt["INetAmount"].ToString());

                                }


                            }
                            // cartcount is the number of rows in the list; it is set to 0 when the
                            // query returned nothing.
                            cartcount = bll.CartViewModels.Count;

                        }
                        else
                        {
                            cartcount = 0;
                        }
                        getcommand.Dispose();
                        bll.connection.Close();
                        // The order, customer and balance fields are refreshed from bll after the
                        // lines are read, on this local path and on the remote path below.
                        txtOrderNo.Text = bll.mOrderNo.ToString();
                        txtCustomer.Text = bll.mLname.ToString();
                        txtCustomerBalnce.Text = bll.mCurrentbalance.ToString();

                       }

                    // Remote path: the local connection is closed first, then the lines come from
                    // obj.viewonlinesalesItem for bll.mCloudName, bll.mCompanyCode and
                    // bll.mOrderNo.
                    if (bll.msyncsale == "1")
                    {
                        bll.connection.Close();
                        SqlDataReader dt1 = obj.viewonlinesalesItem(bll.mCloudName, bll.mCompanyCode, bll.mOrderNo);
                        while (dt1.Read())
                        {
                            id = id + 1;
                            // Only the first seven CartViewModel fields are filled for remote
                            // lines. totalKFC is not added to here, so it stays 0.
                            bll.CartViewModels.Add(new CartViewModel(id.ToString(), dt1["ItemName"].ToString(), dt1["ItemId"].ToString(), dt1["Qty"].ToString(), dt1["Rate"].ToString(),
                                                        dt1["INetAmount"].ToString(), dt1["TaxPer"].ToString(), "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                            totalgross = totalgross + Convert.ToDecimal(dt1["OriginalRate"].ToString());
                            if (dt1["ItemDiscountAmt"].ToString() != "")
                            {
                                totalRateDisc = totalRateDisc + Convert.ToDecimal(dt1["ItemDiscountAmt"].ToString());
                            }
                            totalcgst = totalcgst + Convert.ToDecimal(dt1["CGSTTaxAmt"].ToString());
                            totalsgst = totalsgst + Convert.ToDecimal(dt1["SGSTTaxAmt"].ToString());
                            totaligst = totaligst + Convert.ToDecimal(dt1["IGSTTaxAmt"].ToString());
                            totaltaxable = totaltaxable + Convert.ToDecimal(dt1["ITaxableAmount"].ToString());
                            totaltax = totaltax + Convert.ToDecimal(dt1["TaxAmount"].ToString());
                            totalNetAmt = totalNetAmt + Convert.ToDecimal(dt1["INetAmount"].ToString());
                            // CashDiscount is overwritten on each row, so it ends with the value
                            // from the last line read.
                            CashDiscount= dt1["CashDiscount"].ToString();
                        }
                        txtOrderNo.Text = bll.mOrderNo.ToString();
                        txtCustomer.Text = bll.mLname.ToString();
                        txtCustomerBalnce.Text = bll.mCurrentbalance.ToString();
                    }

                }
            }
            catch (System.Exception ex)
            {
                // The exception message is not shown. The method still returns the rows and totals
                // gathered before the failure.
                string stt = ex.Message;
            }

            // The shared bll.CartViewModels list itself is returned, so later changes to that list
            // are seen by whoever holds the result.
            return bll.CartViewModels;
        }
        /// <summary>
        /// Rebuilds the category tabs, counts the lines already entered for the current ledger and
        /// voucher, then binds the item list for the first tab. obj.sdata gets one entry per
        /// category plus a final "All" entry, and the tabs are added in the same order, so tab
        /// positions index obj.sdata.
        /// </summary>
        public void bindcategory()
        {
            try
            {
                tabLayout.RemoveAllTabs();
                using (SqliteCommand command = bll.connection.CreateCommand())
                {
                    bll.connection.Close();

                    bll.connection.Open();
                    command.CommandText = "SELECT cid,categoryname from categorytable order by categoryname";
                    SqliteDataReader dataReader = command.ExecuteReader();
                    obj.sdata.Clear();
                    while (dataReader.Read())
                    {
                        obj.sdata.Add(new spinnerdata() { Name = dataReader["categoryname"].ToString(), Code = dataReader["cid"].ToString() });
                        tabLayout.AddTab(tabLayout.NewTab().SetText(dataReader["categoryname"].ToString()));

                    }
                    // The "All" entry always comes last; its code "00" converts to categoryID 0.
                    obj.sdata.Add(new spinnerdata() { Name = "All", Code = "00" });
                    tabLayout.AddTab(tabLayout.NewTab().SetText("All"));
                    // The same command object is then reused for the count query, with new text
                    // and parameters.
                    command.Dispose();
                    bll.connection.Close();
                    bll.connection.Open();
                    // A null voucher becomes "0", so the count parameters below have a value.
                    if (bll.mVchID == null)
                    {
                        bll.mVchID = "0";
                    }
                // Lines are counted in temptable for parent "14" and in TABLESALESITEM otherwise.
                if (bll.mParentID == "14")
                    {
                        command.CommandText = "SELECT count(_Id) as Id from temptable "
                      + " where LID = @LID and VchID = @VchID";
                    }
                    else
                    {
                        command.CommandText = "SELECT count(_Id) as Id from TABLESALESITEM "
                   + " where LID=@LID and VchID=@VchID";
                    }
                    command.Parameters.AddWithValue("@LID", bll.mLID);
                    command.Parameters.AddWithValue("@VchID", bll.mVchID);
                    
                    SqliteDataReader dt = command.ExecuteReader();
                    while (dt.Read())
                    {
                        // Convert.ToInt16 throws for counts above 32767. The catch then shows the
                        // message, and the list is not rebound.
                        bll.mnoofitems = Convert.ToInt16(dt["Id"].ToString());
                    }
                    bll.connection.Close();
                    // A blank customer name zeroes the count, but the second count below runs
                    // regardless and overwrites bll.mnoofitems with the stored number.
                    if (txteditcustomername.Text == "")
                    {
                        bll.mnoofitems = 0;
                    }
                    bll.connection.Open();
                    using (SqliteCommand cmd = bll.connection.CreateCommand())
                    {
                        if (bll.mParentID == "14")
                        {
                            cmd.CommandText = "SELECT count(_Id) as Id from temptable "
                     + " where LID=@LID and VchID=@VchID";
                        }
                        else
                        {
                            cmd.CommandText = "SELECT count(_Id) as Id from TABLESALESITEM "
                    + " where LID=@LID and VchID=@VchID";
                        }
                        cmd.Parameters.AddWithValue("@LID", bll.mLID);
                        cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                        SqliteDataReader dtr = cmd.ExecuteReader();
                        while (dtr.Read())
                        {
                            bll.mnoofitems = Convert.ToInt16(dtr["Id"].ToString());
                        }
                        bll.connection.Close();
                    }
                    // getnoofItems runs only after both counts have set bll.mnoofitems.
                    getnoofItems();
                    // The first entry is the alphabetically first category, or "All" with code 0
                    // when the category table is empty.
                    categoryID = Convert.ToInt32(obj.sdata.ElementAt(0).Code.ToString());
                    ls.Adapter = new Model6Adapter(this, Resource.Layout.items, getAllNotes());
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();

            }
        }
        /// <summary>
        /// Lists offline documents waiting to sync. The heading and query follow bll.mViewMode;
        /// any unrecognised value is treated as sales filtered by bll.mParentID.
        /// </summary>
        public void bindOfflineSale()
        {
            try
            {
                // The item-entry controls, the cart button and the save, invoice, customer and
                // balance areas are hidden, and the heading is shown instead.
                idtabSpinner.Visibility = ViewStates.Gone;
                tabLayout.Visibility = ViewStates.Gone;
                idlintxtedititemname.Visibility = ViewStates.Gone;
                btnCart.Visibility = ViewStates.Gone;
                idlinsavebottomcart.Visibility = ViewStates.Gone;
                idsaveinvoiceno.Visibility = ViewStates.Gone;
                idsavebottom.Visibility = ViewStates.Gone;
                idsavecustomer.Visibility = ViewStates.Gone;
                idsavebalance.Visibility = ViewStates.Gone;
                txtviewHeading.Visibility = ViewStates.Visible;
                if (bll.mViewMode == "offlinesalereturn")
                {
                    txtviewHeading.Text = "OFFLINE SALERETURN";
                }
                else if (bll.mViewMode == "offlineorder")
                {
                    txtviewHeading.Text = "OFFLINEORDER";
                }
                else if (bll.mViewMode == "offlinereceipt")
                {
                    txtviewHeading.Text = "OFFLINE RECEIPT";
                }
                else
                {
                    txtviewHeading.Text = "OFFLINE SALES";
                }

                bll.CartViewModels.Clear();

                using (SqliteCommand getcommand = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // Orders are listed as one row per ledger, order number and date, with BillAmt
                    // summed as qty*rate. Receipts are listed newest first by VchDate. Sales are
                    // listed newest first by InvNo, limited to voucher types whose parentID is
                    // bll.mParentID.
                    if (bll.mViewMode == "offlineorder")
                    {
                        getcommand.CommandText = "SELECT s.LID as LedgerID,OrderNo as InvNo,Date  as Date,0 as MOP,c.Lname,sum(qty*rate)  as BillAmt,0 as InvId,0 as CashDiscount " +
                           "from  ordertable s inner join customertable c on s.LID=c.LID group by s.LID,orderno,date,lname";
                    } 
                    else if(bll.mViewMode == "offlinereceipt")
                    {
                        getcommand.CommandText = "SELECT s.DrLID as LedgerID,VchNo as InvNo,VchDate  as Date,c.Lname,Amount as BillAmt,0 as MOP," +
                           "0 as InvId,0 as CashDiscount from  TABLERECEIPT s inner join customertable c on s.DrLID=c.LID order by Vchdate desc";
                    }
                    else
                    {
                        getcommand.CommandText = "SELECT s.LedgerID as LedgerID,s.InvNo,s._Id as InvId,s.InvDate as Date,c.Lname,BillAmt,s.MOP,s.CashDiscount from " +
                   "TABLESALES  s inner join customertable c on s.LedgerId=c.LID inner join vouchertable v on s.VchType=v.VchID where v.parentID=@ParentID order by InvNo DESC";
                        getcommand.Parameters.AddWithValue("@ParentID", bll.mParentID);

                    }
                   
                    SqliteDataReader reader = getcommand.ExecuteReader();
                    while (reader.Read())
                    {
                        
                            // The inner query runs on the same connection while the outer reader
                            // is still open.
                            using (SqliteCommand getcommand1 = bll.connection.CreateCommand())
                            {
                                // A sales header is listed only if matching rows exist in
                                // TABLESALESITEMTOSYNC. Orders and receipts have no lines there.
                                getcommand1.CommandText = "SELECT * from TABLESALESITEMTOSYNC  where InvNo=@InvNo";
                                getcommand1.Parameters.AddWithValue("@InvNo", reader["InvNo"].ToString());
                                SqliteDataReader dr = getcommand1.ExecuteReader();
                                if (dr.HasRows || bll.mViewMode == "offlineorder" || bll.mViewMode == "offlinereceipt")
                                {
                                    // BillAmt is rounded to bll.decimalpoint places for display;
                                    // for example, 150.456 becomes 150.46 at two places.
                                    decimal Amt = Convert.ToDecimal(reader["BillAmt"].ToString());
                                    // this.dt ends up holding the date of the last document
                                    // listed.
                                    this.dt = reader["Date"].ToString();
                                    // The cart model is reused for document rows. Its first eight
                                    // fields carry the ledger ID, name, mode of payment, invoice
                                    // number, date, amount, invoice ID and cash discount, in that
                                    // order.
                                    bll.CartViewModels.Add(new CartViewModel(reader["LedgerID"].ToString(), reader["LName"].ToString(), reader["mop"].ToString(), reader["InvNo"].ToString(), reader["Date"].ToString(),
                                        System.Math.Round(Amt, bll.decimalpoint).ToString(), reader["InvId"].ToString(), reader["CashDiscount"].ToString(), "", "", "", "", "", "", "", 
                                        "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));

                                    // The adapter is replaced after each listed document. When no
                                    // document qualifies, ls.Adapter is left as it was, even
                                    // though bll.CartViewModels has been cleared.
                                    ls.Adapter = new CartViewModelAdapter(this, Resource.Layout.items, bll.CartViewModels);
                                }
                                else
                                {
                                    // A document with no rows to sync is skipped; the documents
                                    // after it are still listed.
                                    continue;
                                }
                            }
                      
                      
                    }
                    // The outer reader is closed before the connection.
                    reader.Close();
                    bll.connection.Close();

                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }
       
    }
}
