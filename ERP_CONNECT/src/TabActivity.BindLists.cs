/*
 * Loads the lists behind the sales screen of this activity and switches its layout between item
 * browsing, saving and report views. Item, customer, bank and voucher lists come from the local
 * SQLite connection in bll.connection. Online sales and closing-report rows come from a
 * SqlDataReader returned by obj.viewonlinesale. Static bll fields such as mViewMode, mParentID,
 * mPrint, mPrimaryCCIDS and the search flags are shared state: they choose the queries and
 * headings, and they carry the mode into a restarted TabActivity. tabvisibility calls bindcustomer
 * and then bindVoucher, which sets the current voucher and cost centre and then prunes items of
 * other cost centres.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Java.Util;
using Mono.Data.Sqlite;
using static Android.Provider.Telephony;
using Math = System.Math;
using ERP_CONNECT;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        bll obj = new bll();
        sqconnection obj1 = new sqconnection();
        /// <summary>
        /// Running totals of the current bill. They are static, so they are shared by every
        /// instance and outlive the Finish/StartActivity restarts below. The edit-mode save in
        /// InsertAndSaveTask writes them into the TABLESALES header.
        /// </summary>
        public static decimal totalgross = 0, totalRateDisc = 0, totalcgst = 0, totalsgst = 0, totaligst = 0, totaltaxable = 0, totaltax = 0, totalKFC = 0, totalNetAmt = 0;
        int cartcount = 1;
        public static string CashDiscount = "";
        List<string> MOP = new List<string>();
        public System.Text.StringBuilder printBuilder0 = new System.Text.StringBuilder();
        public System.Text.StringBuilder printBuilder = new System.Text.StringBuilder();
        public System.Text.StringBuilder printBuilder1 = new System.Text.StringBuilder();
        public System.Text.StringBuilder printBuilder2 = new System.Text.StringBuilder();
        public System.Text.StringBuilder printBuilder3 = new System.Text.StringBuilder();
        public System.Text.StringBuilder printBuilder4 = new System.Text.StringBuilder();
        public System.Text.StringBuilder printBuilder5 = new System.Text.StringBuilder();
        /// <summary>
        /// getAllNotes clears and refills this one list and returns it. A caller holding an earlier
        /// result sees its contents change on the next call.
        /// </summary>
        List<Model6Returns> Model6Returnss = new List<Model6Returns>();

        /// <summary>
        /// Default shared preferences. The code here reads the "ItemNameSearch" and "ZeroStock"
        /// keys from it to shape item queries.
        /// </summary>
        ISharedPreferences prefsq = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        /// <summary>
        /// Shows online sales, orders, receipts, returns or the closing report in the list ls,
        /// chosen by bll.mViewMode. In closing-report mode it also adds the cash figures into the
        /// cashsales, receipt and cashreturn fields and shows their net in txttotal.
        /// </summary>
        public void bindOnlineSale()
        {
            try
            {
                // Hides the browsing and saving panels, so only the heading and the list stay
                // visible. The report total bar is shown again below only for closing-report rows.
                idtabSpinner.Visibility = ViewStates.Gone;
                idlintxtedititemname.Visibility = ViewStates.Gone;
                tabLayout.Visibility = ViewStates.Gone;
                btnCart.Visibility = ViewStates.Gone;
                idlinsavebottomcart.Visibility = ViewStates.Gone;
                idsaveinvoiceno.Visibility = ViewStates.Gone;
                idsavebottom.Visibility = ViewStates.Gone;
                idsavecustomer.Visibility = ViewStates.Gone;
                idsavebalance.Visibility = ViewStates.Gone;
                txtviewHeading.Visibility = ViewStates.Visible;
                idlinreporttotal.Visibility = ViewStates.Gone;
                // Any mViewMode value not matched below is shown as a sales return.
                if (bll.mViewMode == "onlinesale")
                {
                    txtviewHeading.Text = "ONLINE SALEVIEW";
                }
                else if (bll.mViewMode == "onlineorder")
                {
                    txtviewHeading.Text = "ONLINE ORDER";
                }
                else if (bll.mViewMode == "onlinereceipt")
                {
                    txtviewHeading.Text = "ONLINE RECEIPT";
                }
                else if (bll.mViewMode == "closingreport")
                {
                    txtviewHeading.Text = "CLOSING REPORT";
                }
                else
                {
                    txtviewHeading.Text = "ONLINE SALERETURN";
                }
                // The cart view models are reused as list rows. Clearing first keeps rows from an
                // earlier view out of this one.
                bll.CartViewModels.Clear();
                // With no active network nothing is queried. The list then stays empty and
                // txttotal keeps its old value.
                if (IsConnected == true)
                {
                    SqlDataReader dr;
                    // One reader serves every mode. Closing-report rows are read by their
                    // Particulars and Expr1 columns; other modes read LName, LedgerId, InvNo, Date
                    // and BillAmt.
                    dr = obj.viewonlinesale(bll.mCloudName, bll.mCompanyCode);
                    while (dr.Read())
                    {
                        if (bll.mViewMode == "closingreport")
                        {
                            // A closing-report row puts the particulars in the first slot and the
                            // amount in the second, with every other slot left blank.
                            bll.CartViewModels.Add(new CartViewModel(dr["Particulars"].ToString(), dr["Expr1"].ToString(), "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                            ls.DividerHeight = 0;
                            idlinreporttotal.Visibility = ViewStates.Visible;
                            string Particulars = dr["Particulars"].ToString();
                            // Expr1 must parse as a decimal. Text that does not parse throws, and
                            // the catch below shows the message as a toast.
                            decimal amt = Convert.ToDecimal(dr["Expr1"].ToString());
                            // Only these three exact, case-sensitive Particulars values feed the
                            // totals. Any other particulars row is listed but not summed.
                            if (Particulars == "CashSales")
                            {
                                cashsales = cashsales + amt;
                            }
                            else if (Particulars == "Cashreceipt")
                            {
                                receipt = receipt + amt;
                            }
                            else if (Particulars == "CashReturn")
                            {
                                cashreturn = cashreturn + amt;
                            }
                        }
                        else
                        {
                            bll.CartViewModels.Add(new CartViewModel("", dr["LName"].ToString(), dr["LedgerId"].ToString(), dr["InvNo"].ToString(), dr["Date"].ToString(), dr["BillAmt"].ToString(), "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                        }
                        ls.Adapter = new CartViewModelAdapter(this, Resource.Layout.cartitems, bll.CartViewModels);
                    }
                    // Net cash is sales plus receipts less returns. For example, CashSales 1000,
                    // Cashreceipt 250 and CashReturn 100 give 1000 + 250 − 100 = 1150.
                    total = cashsales + receipt - cashreturn;
                    txttotal.Text = total.ToString();
                }
            }
            catch (System.Exception E)
            {

                Toast.MakeText(this, E.Message.ToString(), ToastLength.Long).Show();
            }


        }
        /// <summary>
        /// True only when Android reports an active network that is connected. It reports the
        /// device's network state only. Any exception while asking, such as a missing service,
        /// yields false.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                    NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
                    return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
                }
                catch (System.Exception e)
                {
                    return false;
                }
            }
        }
        public void barcodecheck()
        {
        }
        /// <summary>
        /// Save button handler. For a new voucher it validates the cost centre and the mode of
        /// payment, then calls ordernofn and SaveTrans. In "offlinesaleedit" mode it rewrites the
        /// header totals of the existing invoice and then offers to print.
        /// </summary>
        private async void InsertAndSaveTask(object sender, EventArgs e)
        {
            try
            {
          
            if (bll.mViewMode != "offlinesaleedit")
            {
                // A comma in mPrimaryCCIDS means the voucher type is tied to several cost centres.
                // Saving is refused until exactly one is set.
                if (bll.mPrimaryCCIDS.Contains(","))
                {
                    Toast.MakeText(this, "Please Select One Primary CostCentre for this voucher", ToastLength.Long).Show();
                    return;
                }
                if (bll.mParentID!="14" && idspinnerMOP.SelectedItem.ToString() == "CREDIT")
                {
                    if (bll.mLID==100 || bll.mLID==102)
                    {
                        // Accounts with LID 100 or 102 are refused CREDIT as the mode of payment;
                        // order vouchers (ParentID "14") skip this check. Save is enabled again so
                        // another mode can be chosen.
                        Toast.MakeText(this, "General Customers Cant Make Credit Transactions!", ToastLength.Long).Show();
                        btnSave.Enabled = true;
                        return;
                    }
                }
                    ordernofn();
                    SaveTrans();
            }
                else
                {
                    // In edit mode the lines are already saved; the header takes the totals of the
                    // lines loaded into the cart, less its own cash discount. Then the user only
                    // chooses whether to print, and both answers reset the screen to a new offline
                    // sale.
                    using (SqliteCommand cmd = bll.connection.CreateCommand())
                    {
                        // Closing first lets Open start from a closed connection, whatever state
                        // earlier code left the shared connection in.
                        bll.connection.Close();
                        bll.connection.Open();
                        // The row is matched by bll.mOrderNo. BillAmt subtracts the CashDiscount
                        // value already stored in that row. For example, totalNetAmt 500 and a
                        // stored CashDiscount of 20 give 480.
                        cmd.CommandText = "update TABLESALES set TaxAmt=@TaxAmt,GrossAmt=@GrossAmt,BillAmt=@BillAmt-CashDiscount,TaxableAmt=@TaxableAmt,CGSTTotal=@CGSTTotal,SGSTTotal=@SGSTTotal,IGSTTotal=@IGSTTotal where InvNo=@InvNo";
                        cmd.Parameters.AddWithValue("@TaxAmt", totaltax);
                        cmd.Parameters.AddWithValue("@GrossAmt", totalgross);
                        cmd.Parameters.AddWithValue("@BillAmt", totalNetAmt);
                        cmd.Parameters.AddWithValue("@TaxableAmt", totaltaxable);
                        cmd.Parameters.AddWithValue("@CGSTTotal", totalcgst);
                        cmd.Parameters.AddWithValue("@SGSTTotal", totalsgst);
                        cmd.Parameters.AddWithValue("@IGSTTotal", totaligst);
                        cmd.Parameters.AddWithValue("@InvNo", bll.mOrderNo);
                        cmd.ExecuteNonQuery();
                        bll.connection.Close();
                    }
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                    alert.SetTitle("EVSAVEL ERP CONNECT");
                    alert.SetMessage("Do you want to print?");
                    // Yes clears mPrint and sets mParentID to "1" before printAsync. It then sets
                    // mPrint to "offlinesale" so the restarted activity opens as a new offline
                    // sale.
                    alert.SetPositiveButton("Yes", (senderAlert, args) =>
                    {
                        bll.mPrint = "";
                        bll.mParentID = "1";
                        printAsync();
                        // Finishing this instance and starting a fresh TabActivity resets the
                        // screen. The new instance reads the static bll mode values set just
                        // above.
                        Intent ints = new Intent(this, typeof(TabActivity));
                        bll.mViewMode = "offlinesale";
                        bll.mPrint = "offlinesale";
                        Finish();
                        StartActivity(ints);
                        return;
                    });
                    alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                        Intent ints = new Intent(this, typeof(TabActivity));
                        bll.mParentID = "1";
                        bll.mViewMode = "offlinesale";
                        bll.mPrint = "offlinesale";
                        Finish();
                        StartActivity(ints);
                        return;
                    });

                    Dialog dialog = alert.Create();
                    dialog.Show();
                }

            }
            catch (System.Exception E)
            {

                // Any failure in either path ends as a toast. In edit mode, a failed update means
                // the print dialog is not shown.
                var message = E.Message;
                Toast.MakeText(this, message.ToString(), ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Dialog-click handler that does the same steps as the inline Yes handler above: it
        /// prints, then restarts the activity as an offline sale with mParentID "1".
        /// </summary>
        void PrintAndStartOfflineSale(object senderAlert, DialogClickEventArgs args)
        {
            bll.mPrint = "";
            bll.mParentID = "1";
            printAsync();
            Intent ints = new Intent(this, typeof(TabActivity));
            bll.mViewMode = "offlinesale";
            bll.mPrint = "offlinesale";
            Finish();
            StartActivity(ints);
            return;
        }
        /// <summary>
        /// Dialog-click handler matching the inline Cancel handler: it restarts as an offline sale
        /// without printing.
        /// </summary>
        void StartOfflineSale(object senderAlert, DialogClickEventArgs args)
        {
            Intent ints = new Intent(this, typeof(TabActivity));
            bll.mParentID = "1";
            bll.mViewMode = "offlinesale";
            bll.mPrint = "offlinesale";
            Finish();
            StartActivity(ints);
            return;
        }

        /// <summary>
        /// Builds the item list shown for browsing, searching or scanning. It picks one query from
        /// the search flag, the scan switch, the parent ID, the search button, the ZeroStock
        /// preference and the selected tab. Each row becomes a Model6Returns. The viewcart and edit
        /// flags are reset to "0" on every call.
        /// </summary>
        private List<Model6Returns> getAllNotes()
        {
            try
            {
                // When the "ItemNameSearch" preference is "1", the item code is shown in the name
                // slot of each row instead of the item name.
                string strsearch = "0";
                bll.viewcart = "0";
                bll.edit = "0";
                string itemNameSearch = prefsq.GetString("ItemNameSearch", "");
                if (itemNameSearch == "1")
                {
                    strsearch = "ItemCode";
                }
                else
                {
                    strsearch = "ItemName";
                }

                using (var command = bll.connection.CreateCommand())
                {
                    int blnbatch = obj1.getblnbatchcode();
                    bll.connection.Open();
                    {
                        // Queries are built only when search is false. The scan switch
                        // (mSwitchChecked == 1) takes priority over all the other branches.
                        if (search == false)
                        {
                            if (bll.mSwitchChecked != 1)
                            {

                                // For any parent ID other than "1", the ZeroStock preference is
                                // not applied, so items with no stock still appear.
                                if (bll.mParentID != "1")
                                {
                                    // The search text matches anywhere in either the name or the
                                    // code, because it is wrapped in % wildcards. For example,
                                    // "ric" finds "Rice" and code "PRIC01".
                                    if (bll.searchbtn == true)
                                    {
                                        command.CommandText = "Select distinct  Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,MRP,hsncode  from itemtable where " +
                                           " itemname like @search or itemcode like @search  order by itemname ";
                                        command.Parameters.AddWithValue("@search", "%" + txteditItemaname.Text + "%");
                                    }
                                    else
                                        if (tabLayout.SelectedTabPosition == (tabLayout.TabCount) - 1)
                                        {
                                            command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,MRP,hsncode  from itemtable   order by itemname ";
                                        }

                                        else
                                        {
                                            command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,MRP,hsncode  from itemtable where cid=" + categoryID.ToString() + "  order by itemname ";
                                        }
                                }
                                else
                                {
                                    if (bll.searchbtn == true)
                                    {
                                        // With ZeroStock set to "1", only items whose QOH is above
                                        // zero are listed. The extra parentheses keep the qoh
                                        // filter applied to both LIKE conditions.
                                        if (prefsq.GetString("ZeroStock", "") == "1")
                                        {
                                            command.CommandText = "Select  distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,hsncode,MRP  from itemtable where " +
                                           " qoh>0 and (itemname like @search or itemcode like @search)  order by itemname ";
                                        }
                                        else
                                        {
                                            command.CommandText = "Select  distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,hsncode,MRP  from itemtable where " +
                                           " itemname like @search or itemcode like @search  order by itemname ";
                                        }
                                        command.Parameters.AddWithValue("@search", "%" + txteditItemaname.Text + "%");
                                    }
                                    else if (prefsq.GetString("ZeroStock", "") == "1")
                                    {
                                        if (tabLayout.SelectedTabPosition == (tabLayout.TabCount) - 1)
                                        {
                                            command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,hsncode,MRP  from itemtable where QOH>0   order by itemname ";
                                        }
                                        else
                                        {
                                            command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,hsncode,MRP  from itemtable where cid=" + categoryID.ToString() + "  and QOH>0  order by itemname ";
                                        }

                                    }
                                    else
                                        if (tabLayout.SelectedTabPosition == (tabLayout.TabCount) - 1)
                                    {

                                        command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,hsncode,MRP  from itemtable   order by itemname ";
                                    }
                                    else
                                    {
                                        command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,Picture,BatchUnique,hsncode,MRP from itemtable where cid=" + categoryID.ToString() + "   order by itemname ";
                                    }
                                }

                            }
                            else if (bll.mSwitchChecked == 1)
                            {

                                // Scan mode looks for an exact batch code match, taken from the
                                // same text box that normal search uses.
                                command.CommandText = "Select distinct Itemname,ItemCode,ItemId,TaxClassID,Tax,Srate,RateInclusive,FloodCessPer,FloodCessInclusive,QOH,MRP,BatchCode,Picture,BatchUnique,hsncode  from itemtable where batchcode=@batchcode  order by itemname ";
                                command.Parameters.AddWithValue("@batchcode", txteditItemaname.Text);
                            }
                        }
                        SqliteDataReader dr = command.ExecuteReader();

                        Model6Returnss.Clear();
                        while (dr.Read())
                        {
                            decimal salerate;
                            salerate = 0;
                            decimal qoh;
                            qoh = 0;
                            // An empty srate becomes 0. Otherwise the rate is rounded to
                            // bll.decimalpoint places with Math.Round's default to-even rule:
                            // "12.345" with 2 places gives 12.34.
                            if (dr["srate"].ToString() == "")
                            {
                                salerate = 0;
                            }
                            else
                            {
                                salerate = Math.Round(Convert.ToDecimal(dr["srate"].ToString()), bll.decimalpoint);
                            }
                            // An empty QOH stays 0, so the item shows zero stock rather than
                            // failing to parse.
                            if (dr["QOH"].ToString() != "")
                            {
                                qoh = Convert.ToDecimal(dr["QOH"].ToString());
                            }
                            string sItemName = "";
                            if (strsearch == "ItemCode")
                            {
                                sItemName = dr["ItemCode"].ToString();
                            }
                            else
                            {
                                sItemName = dr["ItemName"].ToString();
                            }

                            // Picture is cast straight to a byte array. A value of another type
                            // throws, and the whole call ends in the catch below.
                            byte[] bytes = (byte[])dr["Picture"];
                            string mrp = dr["mrp"].ToString();

                            Model6Returnss.Add(new Model6Returns(sItemName,dr["itemid"].ToString(),salerate.ToString(),dr["tax"].ToString(),dr["RateInclusive"].ToString(),dr["taxclassid"].ToString(),
                                qoh.ToString(), bytes, dr["BatchUnique"].ToString(), dr["FloodCessPer"].ToString(), dr["FloodCessInclusive"].ToString(),mrp,dr["hsncode"].ToString()));
                           
                        }
                        command.Dispose();
                        bll.connection.Close();
                        // Scan mode keeps focus in the text box, so the next scanned code lands
                        // there.
                        if (bll.mSwitchChecked == 1)
                        {
                            txteditItemaname.Hint = "Scaning Mode Enabled";
                            txteditItemaname.RequestFocus();
                        }
                        else
                        {
                            txteditItemaname.Hint = "Enter ItemName To Search";
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {
                // Errors are swallowed. The caller gets whatever rows were added before the
                // failure, or an empty list if it was cleared first.
                string message = ex.Message;

            }
            return Model6Returnss;
        }
        /// <summary>
        /// Switches the screen to the save form by showing the invoice, customer, balance and
        /// bottom panels and hiding the browsing controls.
        /// </summary>
        public void savevisibility()
        {
            try
            {
                // In the "offlinesale" and "offlineorder" print modes the number is not fetched
                // again. Every other mode calls ordernofn first.
                if (bll.mPrint != "offlinesale" & bll.mPrint != "offlineorder")
                {
                    ordernofn();
                }
                idsaveinvoiceno.Visibility = ViewStates.Visible;
                idsavebottom.Visibility = ViewStates.Visible;
                idsavecustomer.Visibility = ViewStates.Visible;
                idsavebalance.Visibility = ViewStates.Visible;
                tabLayout.Visibility = ViewStates.Gone;
                btnCart.Visibility = ViewStates.Gone;
                idlinsavebottomcart.Visibility = ViewStates.Gone;
                idtabSpinner.Visibility = ViewStates.Gone;
                idlintxtedititemname.Visibility = ViewStates.Gone;
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message.ToString(), ToastLength.Long).Show();

            }
        }

        /// <summary>
        /// Restores the item-browsing layout, then reloads the customer and voucher lists.
        /// </summary>
        public void tabvisibility()
        {
            try
            {
                idsaveinvoiceno.Visibility = ViewStates.Gone;
                idsavebottom.Visibility = ViewStates.Gone;
                idsavecustomer.Visibility = ViewStates.Gone;
                idsavebalance.Visibility = ViewStates.Gone;
                btnCart.Visibility = ViewStates.Visible;
                idlinsavebottomcart.Visibility = ViewStates.Visible;
                tabLayout.Visibility = ViewStates.Visible;
                idtabSpinner.Visibility = ViewStates.Visible;
                idlintxtedititemname.Visibility = ViewStates.Visible;
                txtviewHeading.Visibility = ViewStates.Gone;
                // bindcustomer runs before the flags are cleared, so a customer search flag set
                // before this call still filters this load.
                bindcustomer();
                bindVoucher();
                // Clearing searchbtn and searchbtncus stops later item and customer loads from
                // being filtered by the last search.
                bll.searchbtncus = false;
                bll.searchbtn = false;
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message.ToString(), ToastLength.Long).Show();

            }
        }

        /// <summary>
        /// Fills obj.sdataCustomer with ledgers in the CUSTOMER group. The list is filtered by the
        /// sales search box, then by the receipt search box, then not at all, in that order of
        /// priority.
        /// </summary>
        public void bindcustomer()
        {
            string message="";
            try
            {
                using (var command = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    if (bll.searchbtncus == true)
                    {
                        command.CommandText = "SELECT Lname,LID,GSTIN,currentbalance,StateID from customertable where GroupName='CUSTOMER' and LName like @search order by LName";
                        command.Parameters.AddWithValue("@search", "%" + txtCusSearch.Text + "%");
                    }
                    else if (bll.searchbtncusreceipt == true)
                    {
                        command.CommandText = "SELECT Lname,LID,GSTIN,currentbalance,StateID from customertable where GroupName='CUSTOMER' and LName like @search order by LName";
                        command.Parameters.AddWithValue("@search", "%" + txtCustomerSearchReceipt.Text + "%");
                    }
                    else
                    {
                        command.CommandText = "SELECT Lname,LID,GSTIN,currentbalance,StateID from customertable where GroupName='CUSTOMER'";
                    }
                    SqliteDataReader dr = command.ExecuteReader();
                    // When nothing matches, the previous customer list is kept and only a "Not
                    // Found" toast is shown.
                    if (dr.HasRows == true)
                    {
                        obj.sdataCustomer.Clear();
                    }
                    else
                    {
                        Toast.MakeText(this, "Not Found", ToastLength.Long).Show();
                    }
                    while (dr.Read())
                    {
                        
                        message = dr["Lname"].ToString();
                        double bal = 0.00;
                        // An empty or non-numeric balance throws here and is ignored, which leaves
                        // bal at 0. The check below repeats the parse only when the value is
                        // non-empty.
                        try
                        {
                            bal = Convert.ToDouble(dr["currentbalance"].ToString());
                        }
                        catch (System.Exception e)
                        {
                            string exxx = e.Message;
                        }
                        if(dr["currentbalance"].ToString()!="")
                        {
                            bal = Convert.ToDouble(dr["currentbalance"].ToString());
                        }

                        // The ccid slot carries the GSTIN. Balances are stored as text, so "150.5"
                        // stays "150.5" and an empty balance becomes "0".
                        obj.sdataCustomer.Add(new spinnerdata() { ccid = dr["GSTIN"].ToString(), Name = dr["Lname"].ToString(), Code = dr["LID"].ToString(), balance = bal.ToString(), StateID = dr["StateID"].ToString() });



                    }
                }
                bll.connection.Close();
                // Only the sales search flag is reset here. searchbtncusreceipt keeps its value
                // for later calls.
                bll.searchbtncus = false;

            }
            catch (System.Exception ex)
            {
                var near = ex.Message;

            }
        }
        /// <summary>
        /// Fills the bank spinner with ledgers marked blnBank = '1', plus the ledger whose LID is
        /// '4'. The GSTIN goes into the ccid slot.
        /// </summary>
        public void bindbank()
        {
            try
            {
                using (var command = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    command.CommandText = "SELECT Lname,LID,GSTIN from customertable where blnBank='1' or LID='4'";
                    SqliteDataReader dr = command.ExecuteReader();

                    obj.sdataBank.Clear();
                    while (dr.Read())
                    {
                        obj.sdataBank.Add(new spinnerdata() { ccid = dr["GSTIN"].ToString(), Name = dr["Lname"].ToString(), Code = dr["LID"].ToString() });
                    }
                    ArrayAdapter<spinnerdata> adapterbank = new ArrayAdapter<spinnerdata>(this, Android.Resource.Layout.SimpleDropDownItem1Line, obj.sdataBank);
                    spinnerBankName.Adapter = adapterbank;


                    spinnerBankName.Adapter = adapterbank;
                }
                bll.connection.Close();
            }
            catch (System.Exception ex)
            {
                var near = ex.Message;

            }
        }
        /// <summary>
        /// Loads the voucher types allowed for the current parent ID into both voucher spinners,
        /// then makes the first one current. If the user's cost centre matches that voucher's, it
        /// deletes items tagged with any other cost centre and tags untagged items with this one.
        /// </summary>
        public void bindVoucher()
        {
            try
            {
                using (var command = bll.connection.CreateCommand())
                {

                    // Closing first lets Open start from a closed connection, whatever state
                    // earlier code left the shared connection in.
                    bll.connection.Close();
                    bll.connection.Open();
                    // Parent "14" uses the order list, "3" the sales-return list and "7" the
                    // accounts list. Every other parent ID uses the sales list. Each list is
                    // placed as text into the IN clause, so it must be a comma-separated list of
                    // IDs.
                    if (bll.mParentID == "14")
                    {
                        command.CommandText = "SELECT VchID,VoucherType,ParentID,PrimaryCCIDS,Prefix from vouchertable where ParentID=14 and VchID in(" + bll.mOrderVchTypeIDs + ") order by VchID";
                        // mVchID briefly holds the whole ID list. It is replaced with the first
                        // loaded voucher's ID below.
                        bll.mVchID = bll.mOrderVchTypeIDs;

                    }
                    else if (bll.mParentID == "3")
                    {
                        command.CommandText = "SELECT VchID,VoucherType,PrimaryCCIDS,Prefix from vouchertable where ParentID=@parentid and VchID in(" + bll.mSalesReturnVchtypeIDs + ") order by VchID";
                        command.Parameters.AddWithValue("@parentid", bll.mParentID);
                        bll.mVchID = bll.mSalesReturnVchtypeIDs;
                    }
                    else if (bll.mParentID == "7")
                    {
                        command.CommandText = "SELECT VchID,VoucherType,PrimaryCCIDS,Prefix from vouchertable where ParentID=@parentid  and VchID in(" + bll.mAccountsVchtypeIDs + ") order by VchID";
                        command.Parameters.AddWithValue("@parentid", bll.mParentID);
                        bll.mVchID = bll.mAccountsVchtypeIDs;
                    }
                    else
                    {
                        command.CommandText = "SELECT VchID,VoucherType,PrimaryCCIDS,Prefix from vouchertable where ParentID=@parentid and VchID in(" + bll.mSalesVchTypeIDs + ") order by VchID";
                        command.Parameters.AddWithValue("@parentid", bll.mParentID);
                        bll.mVchID = bll.mSalesVchTypeIDs;
                    }

                    SqliteDataReader dr = command.ExecuteReader();
                    obj.sdataVoucherType.Clear();
                    while (dr.Read())
                    {
                        obj.sdataVoucherType.Add(new spinnerdata() { ccid = dr["PrimaryCCIDS"].ToString(), Name = dr["VoucherType"].ToString(), Code = dr["VchID"].ToString(), Prefix = dr["Prefix"].ToString() });

                    }

                    ArrayAdapter<spinnerdata> adaptervoucher = new ArrayAdapter<spinnerdata>(this, Android.Resource.Layout.SimpleDropDownItem1Line, obj.sdataVoucherType);
                    VoucheTypeSpinner.Adapter = adaptervoucher;
                    // Both spinners share one adapter over the same list, so they show the same
                    // voucher types.
                    spinnerReceiptVoucher.Adapter = adaptervoucher;
                    command.Dispose();
                    bll.connection.Close();
                    // The first voucher type becomes current. If no voucher rows came back,
                    // ElementAt throws and the catch skips everything after this.
                    bll.mVchID = obj.sdataVoucherType.ElementAt(0).Code.ToString();
                    bll.mVchType = obj.sdataVoucherType.ElementAt(0).Name.ToString();
                    bll.mPrimaryCCIDS = obj.sdataVoucherType.ElementAt(0).ccid.ToString();
                    // When the user's cost centre differs from the voucher's, the method stops
                    // here and the item table is left untouched.
                    if (bll.selectedccid!=bll.mPrimaryCCIDS)
                    {
                        Toast.MakeText(this, "Please asign unique costcentre for user and vouchertype", ToastLength.Long).Show();
                        return;
                    }
                    bll.connection.Open();
                    command.Parameters.Clear();
                    // For example, with primary cost centre "5" and items tagged "5", "7" and "",
                    // the "7" item is deleted and the untagged item is set to "5".
                    command.CommandText = "select * from itemtable where ccid not in(@ccid,'')";
                    command.Parameters.AddWithValue("@ccid", bll.mPrimaryCCIDS);
                    SqliteDataReader dr1 = command.ExecuteReader();
                    // The reader only tests whether any item belongs to another cost centre. The
                    // delete and update run once for all rows, and the break ends the loop after
                    // the first row.
                    while (dr1.Read())
                    {
                        using (var command1 = bll.connection.CreateCommand())
                        {
                            command1.CommandText = "delete from itemtable where ccid not in(@ccid,'')";
                            command1.Parameters.AddWithValue("@ccid", bll.mPrimaryCCIDS);
                            command1.ExecuteNonQuery();
                            command1.CommandText = "update itemtable set ccid=@ccid where ccid=''";
                            command1.ExecuteNonQuery();
                            break;
                        }

                    }
                    bll.connection.Close();
                }

            }
            catch (System.Exception ex)
            {
                var near = ex.Message;

            }
        }


    }
}
