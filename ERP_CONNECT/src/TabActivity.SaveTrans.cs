/*
 * Saves the cart as a sales invoice or as an order in the local SQLite database, adjusts stock,
 * offers printing, and handles the cart screen's cancel, back, customer and voucher-type
 * selections. SaveTrans picks its path from bll.mPrint and bll.mParentID. A sale writes a
 * TABLESALES header, a TABLESALESITEMTOSYNC row for each cart line and new qoh values in itemtable
 * under one transaction, while parent "14" writes OrderTable rows and clears the matching
 * temptable rows. Both paths then call offlineUpdate to store bll.mNo in vouchertable, try a cloud
 * sync through sqconnection when a network is connected, and restart TabActivity from a print
 * dialog. The handlers share state through bll: the voucher-type spinner sets mVchID and
 * mPrimaryCCIDS, and the customer spinner sets mLID, mLname and mGSTIN, which the save then
 * writes. Each handler wraps its work in a try block and reports failures in a short toast.
 */
using System;
using System.Data;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Mono.Data.Sqlite;
using SQLite;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Reads the cart from bll.CartViewModels and the totals from the fields totaltax,
        /// totalgross, totaltaxable, totalcgst, totalsgst and totaligst, plus the net amount from
        /// txtNetAmtSave, so all of these must be filled before the call. On the invoice path an
        /// empty cart only shows a toast. Insufficient stock rolls back and reloads the screen in
        /// cart mode. Any other exception lands in the closing catch.
        /// </summary>
        private void SaveTrans()
        {
            // mMsg records how far the save got, so the error toast at the end can show the stage.
            // It becomes "Master; " once an item row is inserted, then "updated N" after the stock
            // of line N, counted from 0, is written.
            string mMsg = "";
            decimal stock = 0;
            // The connection is closed and reopened so the transaction below begins on a freshly
            // opened connection, whatever state earlier handlers left it in.
            bll.connection.Close();
            bll.connection.Open();
            // One command object serves every statement of the save, so each step clears the
            // parameter list before adding the names its own SQL uses.
            SqliteCommand cmd = new SqliteCommand(bll.connection);  //CREATING SAVE FUNCTION
            // Only non-order saves set bll.mCashDiscount; the OrderTable insert further down has
            // no cash-discount column.
            if (bll.mParentID != "14")
            {
                if (txtcashdisc.Text == "") //IF ANY DISCOUNT IS GIVEN THROUGH COSHDISCOUNT PLEASE NOTE THAT IT IS A FLAT DISCOUNT
                {
                    // An empty box is stored as "0" so Convert.ToDecimal in the header insert gets
                    // a number. Any other text goes in as typed and must parse as a decimal there,
                    // or the save ends in the catch.
                    bll.mCashDiscount = Convert.ToString(0);
                }
                else
                {
                    bll.mCashDiscount = txtcashdisc.Text.ToString();
                }
            }
            // For a sale, the header, the item rows, the stock changes and the vouchertable number
            // are all written under this transaction, and they only become permanent at the Commit
            // that follows offlineUpdate.
            SqliteTransaction transaction = bll.connection.BeginTransaction();
            try
            {
                // With bll.mPrint set to "offlinesale" nothing is written; the else branch at the
                // end only offers printing and returns to the offline-sale screen.
                if (bll.mPrint != "offlinesale")
                {
                    // Any parent other than "14" takes the invoice path. Parent "3" skips the
                    // stock check and adds the quantity back to stock instead of subtracting it.
                    if (bll.mParentID != "14")
                    {
                        if (bll.CartViewModels.Count() > 0)
                        {
                            // The time uses the 24-hour clock. It is spliced into the SQL as a
                            // quoted literal.
                            dt = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                            cmd.Parameters.Clear();
                            // Customer and voucher text values go in as parameters. The numeric
                            // ids and totals are spliced into the SQL as text after Convert calls,
                            // so a value that does not parse throws FormatException and the save
                            // ends in the catch.
                            cmd.Parameters.AddWithValue("@InvNo", bll.mOrderNo);
                            cmd.Parameters.AddWithValue("@partyName", bll.mLname);
                            cmd.Parameters.AddWithValue("@partyPhone", bll.mpartyphone);
                            cmd.Parameters.AddWithValue("@partyAddress", bll.mpartyaddress);
                            cmd.Parameters.AddWithValue("@PartyGSTIN", bll.mGSTIN);
                            // The mode of payment is stored as the spinner's display text, taken
                            // from SelectedItem.
                            cmd.Parameters.AddWithValue("@MOP", idspinnerMOP.SelectedItem.ToString());
                            cmd.Parameters.AddWithValue("@PrimaryCCIDS", bll.mPrimaryCCIDS);
                            // Convert.ToInt16 limits VchType and StateID to -32768..32767, and
                            // Convert.ToInt32 limits the ledger id. A larger value throws
                            // OverflowException before the insert runs.
                            cmd.CommandText = "Insert into TABLESALES(InvNo,InvDate,AutoNum,VchType,LedgerID,partyName,partyPhone,partyAddress,TaxAmt,GrossAmt,BillAmt,StateID,PartyGSTIN,MOP,PrimaryCCIDS,TaxableAmt,CashDiscount,CGSTTotal,SGSTTotal,IGSTTotal) Values (@InvNo,'" + dt.ToString() + "'," + bll.mNo.ToString() + "," + Convert.ToInt16(bll.mVchID.ToString()).ToString() + "," + Convert.ToInt32(bll.mLID.ToString()).ToString() + ",@partyName,@partyPhone,@partyAddress," + totaltax.ToString() + "," + totalgross.ToString() + "," + Convert.ToDecimal(txtNetAmtSave.Text).ToString() + "," + Convert.ToInt16(bll.mStateID).ToString() + ",@PartyGSTIN,@MOP,@PrimaryCCIDS," + totaltaxable.ToString() + "," + Convert.ToDecimal(bll.mCashDiscount).ToString() + ", " + totalcgst.ToString() + "," + totalsgst.ToString() + "," + totaligst.ToString() + ")";

                            // If the header insert throws, mMsg is still empty, so the error toast
                            // shows only the exception message.
                            cmd.ExecuteNonQuery();  //EXCUTING THE QUERY 
                            //***Get the id generated
                            cmd.CommandText = "select _id from TABLESALES where InvNo=@InvNo";
                            // The select reuses the @InvNo parameter added for the header insert,
                            // which is why the parameters are not cleared between the two
                            // statements.
                            SqliteDataReader reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                // If several TABLESALES rows share this InvNo, the last one read
                                // wins. Rows with an empty _id are skipped, and invid is only
                                // assigned when a row is read.
                                if (reader["_id"].ToString() != "")
                                {
                                    invid = Convert.ToInt32(reader["_id"].ToString());
                                }
                            }
                            reader.Close();
                            reader.Dispose();
                            // syncstatus counts stages: 1 here once the header id is known, 2
                            // after all lines are inserted, 3 after the commit and 4 when a cloud
                            // sync is started. Only a value of 3 or more opens the print dialog.
                            if (invid > 0)
                            {
                                syncstatus = 1;  //IT WIL BE UPDATED WHEN INVOICE AND ALL ITEMS ARE TRANSFERED  TO TABLESALES
                            }
                            //To Prevent Zero Stock
                            for (int line = 0; line < bll.CartViewModels.Count; line++)
                            {
                                if (bll.mParentID != "3") //IF IT IS NOT A SALES RETURN BEFORE SAVING CHECK THAT EITHER ZERO STOCK IS PREVENTED
                                {
                                    //**********TO Check THE STOCK**********
                                    cmd.Parameters.Clear();
                                    // The stock row is matched on item id and on
                                    // bll.mPrimaryCCIDS, the cost-centre text set by the
                                    // voucher-type spinner.
                                    cmd.Parameters.AddWithValue("@ccid", bll.mPrimaryCCIDS);
                                    // With batch codes on, the check is made per batch, and so is
                                    // the stock update further down.
                                    if (bll.mblnbatchcode == 1)
                                    {
                                        cmd.Parameters.AddWithValue("@BatchCode", bll.CartViewModels[line].Batchcode.ToString());
                                        cmd.CommandText = "select qoh from itemtable where ItemID=" + bll.CartViewModels[line].itemid.ToString() + " and ccid=@ccid and BatchCode=@BatchCode";
                                    }
                                    else
                                    {
                                        cmd.CommandText = "select qoh from itemtable where ItemID=" + bll.CartViewModels[line].itemid.ToString() + " and ccid=@ccid";
                                    }
                                    // If no row matches, the item has no stock (stock is 0), so it
                                    // does not pass the check on another item's stock.
                                    stock = 0;
                                    // If several rows match, the last non-empty qoh read is the
                                    // stock used for the check.
                                    SqliteDataReader reader1 = cmd.ExecuteReader();
                                    while (reader1.Read())
                                    {
                                        if (reader1["qoh"].ToString() != "")
                                        {
                                            stock = Convert.ToDecimal(reader1["qoh"].ToString());
                                        }
                                    }
                                    reader1.Close();
                                    reader1.Dispose();
                                    // The ZeroStock preference is read for each line. Only the
                                    // value "1" turns the check on; a missing key gives "", which
                                    // leaves it off.
                                    ISharedPreferences mShrdPrefSpinner = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
                                    string nozeroStock = mShrdPrefSpinner.GetString("ZeroStock", "");
                                    //**********CHECKED THE STOCK**********
                                    if (nozeroStock == "1" && stock < Convert.ToDecimal(bll.CartViewModels[line].qty.ToString()))
                                    {
                                        // Example: with ZeroStock "1", qoh 2 and a cart quantity
                                        // of 3, the test 2 < 3 holds and the save stops here. With
                                        // qoh 3 and quantity 3 the line passes, since the test is
                                        // strictly less than.
                                        Toast.MakeText(this, "Insufficient stock for the Item :   <" + bll.CartViewModels[line].Name.ToString() + "> Please update stock", ToastLength.Short).Show();

                                        // The rollback discards the header and any item rows
                                        // already inserted for earlier lines, so a failed check
                                        // leaves no partial invoice. viewcart "1" puts the
                                        // restarted screen back in cart mode.
                                        transaction.Rollback();
                                        bll.connection.Close();
                                        btnSave.Enabled = true;
                                        bll.msave = 1;
                                        bll.viewcart = "1";
                                        // Finish before StartActivity closes this screen and opens
                                        // a new TabActivity, which builds itself from the values
                                        // just set in bll.
                                        Intent intent = new Intent(this, typeof(TabActivity));
                                        Finish();
                                        StartActivity(intent);
                                        // Returning here skips the remaining lines, the stock
                                        // updates and the print dialog.
                                        return;

                                    }
                                }
                                // Each cart line becomes one TABLESALESITEMTOSYNC row, tied to the
                                // header through invid and InvNo. The item id goes through
                                // Convert.ToInt16, so an id above 32767 makes the insert throw.
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@InvNo", bll.mOrderNo);
                                cmd.Parameters.AddWithValue("@ItemName", bll.CartViewModels[line].Name.ToString());
                                cmd.Parameters.AddWithValue("@BatchCode", bll.CartViewModels[line].Batchcode.ToString());
                                cmd.Parameters.AddWithValue("@BatchUnique", bll.CartViewModels[line].BatchUnique.ToString());
                                cmd.Parameters.AddWithValue("@mrp", bll.CartViewModels[line].mrp.ToString());
                                cmd.Parameters.AddWithValue("@hsncode", bll.CartViewModels[line].hsncode.ToString());
                                // Rate and SRate both get the cart SRate. INetAmount takes the
                                // item's total. The two inclusive flags pass through
                                // Convert.ToInt16; the percentages keep their fractions.
                                cmd.CommandText = "Insert into TABLESALESITEMTOSYNC(InvID,InvNo,ItemId,ItemName,Qty,Rate,TaxPer,TaxAmount,Amount,BatchCode,OriginalRate,ItemDiscountPer,ItemDiscountAmt,RateInclusive,FloodCessPer,FloodCessInclusive,KFCAmt,SRate,ITaxableAmount,INetAmount,TaxClassID,LID,CGSTTaxPer,CGSTTaxAmt,SGSTTaxPer,SGSTTaxAmt,IGSTTaxPer,IGSTTaxAmt,BatchUnique,mrp,hsncode) Values (" + invid.ToString() + ",@InvNo," + Convert.ToInt16(bll.CartViewModels[line].itemid.ToString()).ToString() + ",@ItemName," + Convert.ToDecimal(bll.CartViewModels[line].qty.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].SRate.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].TaxPer.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].TaxAmount.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].Amount.ToString()).ToString() + ",@BatchCode," + Convert.ToDecimal(bll.CartViewModels[line].OriginalRate.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].ItemDiscountPer.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].ItemDiscountAmt.ToString()).ToString() + "," + Convert.ToInt16(bll.CartViewModels[line].RateInclusive.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].FloodCessPer.ToString()).ToString() + "," + Convert.ToInt16(bll.CartViewModels[line].FloodCessInclusive.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].KFCAmt.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].SRate.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].ITaxableAmount.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].total.ToString()).ToString() + "," + Convert.ToInt16(bll.CartViewModels[line].TaxClassID.ToString()).ToString() + "," + Convert.ToInt32(bll.CartViewModels[line].LID.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].CGSTTaxPer.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].CGSTTaxAmt.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].SGSTTaxPer.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].SGSTTaxAmt.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].IGSTTaxPer.ToString()).ToString() + "," + Convert.ToDecimal(bll.CartViewModels[line].IGSTTaxAmt.ToString()).ToString() + ",@BatchUnique,@mrp,@hsncode)";
                                cmd.ExecuteNonQuery();   //EXCUTING THE INSERT QUERY
                                mMsg = "Master; ";
                            }
                            // syncstatus is set to 2 just before the test below, so that branch is
                            // taken each time the line loop finishes.
                            syncstatus = 2;   //IT WIL BE UPDATED WHEN INVOICE AND ALL ITEMS ARE TRANSFERED  TO TABLEINVCELLSALESITEM.IMP!!! both sales and sales cancel is save in the same tablesales
                                              //To UPDATE THE STOCK IN STOCKTABLE
                            if (syncstatus == 2)
                            {
                                string itemId;
                                for (int line = 0; line < bll.CartViewModels.Count(); line++)
                                {
                                    // The lines are walked in the same order as the insert loop,
                                    // so pass N adjusts the stock of the item inserted as line N.
                                    itemId = bll.CartViewModels[line].itemid.ToString();
                                    cmd.CommandText = "delete from TABLESALESITEM where ItemID=" + itemId + " and LID=" + bll.mLID.ToString();  //THIS IS  THE FIX FOR THE SAME ITEM HAVING MULTIPLE ROW; BECAUSE WE ARE CONSIDERING THE STOCK OF THE TOP ROW'THIS CMD WILL DELETE TABLESALESITEM ROW FOLLOWING THE PREVIOUS ROW'IMP!!
                                    // Every TABLESALESITEM row for this item and customer ledger
                                    // is removed. If a cart holds the same item twice, the second
                                    // delete finds nothing left.
                                    cmd.ExecuteNonQuery();

                                    //**************UPDATING THE STOCK
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddWithValue("@ccid", bll.mPrimaryCCIDS);
                                    // As in the check above, with batch codes on only the sold
                                    // batch's row is read and adjusted.
                                    string batch = "";
                                    if (bll.mblnbatchcode == 1)
                                    {
                                        batch = " and BatchCode=@BatchCode";
                                        cmd.Parameters.AddWithValue("@BatchCode", bll.CartViewModels[line].Batchcode.ToString());
                                    }
                                    // batch is either empty or " and BatchCode=@BatchCode", so one
                                    // select and one update text serve both the batch and
                                    // non-batch modes.
                                    cmd.CommandText = "select qoh from itemtable where ItemID=" + itemId + " and ccid=@ccid" + batch;
                                    SqliteDataReader reader1 = cmd.ExecuteReader();
                                    while (reader1.Read())
                                    {
                                        if (reader1["qoh"].ToString() != "")
                                        {
                                            stock = Convert.ToDecimal(reader1["qoh"].ToString());
                                        }
                                    }
                                    reader1.Close();
                                    reader1.Dispose();
                                    decimal qty = Convert.ToDecimal(bll.CartViewModels[line].qty.ToString());
                                    // Parent "3" adds the quantity back to stock; every other
                                    // parent subtracts it.
                                    if (bll.mParentID != "3")
                                    {
                                        // Example: qoh 10 with quantity 3 gives 7 for a sale, and
                                        // 13 for parent "3". When the zero-stock check is off, a
                                        // negative result is written as it is.
                                        stock -= qty;
                                    }
                                    else
                                    {
                                        stock += qty;
                                    }
                                    // The update uses the same item, cost-centre and batch filter
                                    // as the read, so it changes the rows the select matched.
                                    cmd.CommandText = "update itemtable set qoh=" + stock.ToString() + " where ItemID=" + itemId + " and ccid=@ccid" + batch;
                                    cmd.ExecuteNonQuery();
                                    mMsg = "updated " + line.ToString();
                                //**************UPDATED THE STOCK
                                }
                                //FINISHED SAVING OFFLINE TRANSACTION, NOW COMMIT AND CLOSE THE CONNECTION
                                //***Update vouchertable Here***
                                offlineUpdate(cmd);
                                // offlineUpdate runs before this point so its vouchertable change
                                // lies inside the same transaction. It catches its own errors, so
                                // a failure there shows a toast and does not stop this commit.
                                transaction.Commit();
                                transaction.Dispose();
                                // After the commit the connection is closed. The cloud sync below
                                // is outside the local save and cannot undo it.
                                bll.connection.Close();
                                syncstatus = 3;   //IT WIL BE UPDATED WHEN INVOICE (tablesales) and ITEMS (tablesalesitem) ARE TRANSFERED  FINALLY....THEN STOCK ALSO UPDATED
                                //*************Sync To Cloud Database
                                try
                                {
                                    // The permission request is asynchronous, and the code goes on
                                    // without waiting for the user's answer.
                                    if (ActivityCompat.CheckSelfPermission(this, "android.permission.ACCESS_NETWORK_STATE") != Permission.Granted)
                                    {
                                        ActivityCompat.RequestPermissions(this, new String[] { "android.permission.ACCESS_NETWORK_STATE" }, 1);
                                    }
                                    ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                                    // ActiveNetworkInfo is null when no network is active.
                                    // netInfo.IsConnected then throws, and the empty catch skips
                                    // the sync while the saved invoice stays.
                                    NetworkInfo netInfo = connectivityManager.ActiveNetworkInfo;
                                    bool isOnline = netInfo.IsConnected;
                                    if (isOnline)
                                    {
                                        // The print test below accepts 4 as well as 3, so a
                                        // started sync still leads to the print dialog.
                                        syncstatus = 4;
                                        sqconnection sqconn = new sqconnection();
                                        sqconn.sync(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            else
                            {
                                return;
                            }
                            //Print
                            if (syncstatus >= 3)
                            {
                                // Both buttons finish and restart TabActivity so the screen is
                                // rebuilt for the next bill, and both re-enable btnSave.
                                AlertDialog.Builder alertbox = new AlertDialog.Builder(this);
                                alertbox.SetTitle("EVSAVEL ERP CONNECT");
                                alertbox.SetMessage("Do you want to print?");
                                alertbox.SetPositiveButton("Yes", async (senderAlert, args) =>
                                {
                                    // printAsync is called without await, and Finish and
                                    // StartActivity follow at once.
                                    printAsync();
                                    Intent intent = new Intent(this, typeof(TabActivity));
                                    Finish();
                                    StartActivity(intent);
                                    btnSave.Enabled = true;
                                });
                                alertbox.SetNegativeButton("Cancel", (senderAlert, args) =>
                                {

                                    Toast.MakeText(this, "SAVED", ToastLength.Short).Show();
                                    Intent intent = new Intent(this, typeof(TabActivity));
                                    Finish();
                                    StartActivity(intent);
                                    btnSave.Enabled = true;
                                });
                                Dialog dialog = alertbox.Create();
                                dialog.Show();
                            }
                        }
                        else
                        {
                            // On the invoice path, this toast is the only result of saving an
                            // empty cart.
                            Toast.MakeText(this, "Please add Items and save", ToastLength.Short).Show();
                        }
                    }
                    else if (bll.mParentID == "14" && bll.CartViewModels.Count() > 0)
                    {
                        // On the order path, each cart line becomes one OrderTable row under
                        // bll.mOrderNo, with bll.mNo as OrderNo1 and the same timestamp for every
                        // line.
                        dt = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                        for (int line = 0; line < bll.CartViewModels.Count(); line++)
                        {
                            // Each pass opens the connection, runs its insert and temptable
                            // delete, and closes the connection again.
                            bll.connection.Close();
                            bll.connection.Open();
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("@OrderNo", bll.mOrderNo);
                            cmd.Parameters.AddWithValue("@UserName", bll.mUserName);
                            // Item id, quantity, rate and voucher id are written as quoted text,
                            // while LID, the cost centre and both discount values are spliced in
                            // unquoted.
                            cmd.CommandText = "Insert into OrderTable(OrderNo,OrderNo1,LID,ItemID,qty,Rate,VchID,UserName,Date,CCID,ItemDiscountPer,ItemDiscountAmt) Values (@OrderNo,'" + bll.mNo.ToString() + "'," + bll.mLID.ToString() + ",'" + bll.CartViewModels[line].itemid.ToString() + "','" + bll.CartViewModels[line].qty.ToString() + "','" + bll.CartViewModels[line].rate.ToString() + "','" + Convert.ToInt16(bll.mVchID.ToString()).ToString() + "',@UserName,'" + dt.ToString() + "'," + bll.mPrimaryCCIDS + "," + bll.CartViewModels[line].ItemDiscountPer.ToString() + "," + bll.CartViewModels[line].ItemDiscountAmt.ToString() + ")";
                            cmd.ExecuteNonQuery();  //EXCUTING THE INSERT QUERY
                                                    //###  CLEAR THE TEMPTABLE MEANS, IT WILL CLSOE THE ORDER FOR FILTER OUT CLOSED ORDERS OF NON SYNCED DEVICES
                            cmd.CommandText = "delete from temptable where ItemID=" + bll.CartViewModels[line].itemid.ToString() + " and LID=" + bll.mLID.ToString();
                            // Removing this customer's temptable row for the item closes that
                            // order line; ExecuteReader executes the delete statement here.
                            SqliteDataReader reader = cmd.ExecuteReader();
                            cmd.Dispose();
                            bll.connection.Close();
                        }
                        //***Update Vouchertable Here***
                        offlineUpdate(cmd);
                        // offlineUpdate, called just above, opens and closes the connection itself
                        // for parent "14", because the loop leaves it closed.
                        try
                        {
                            if (ActivityCompat.CheckSelfPermission(this, "android.permission.ACCESS_NETWORK_STATE") != Permission.Granted)
                            {
                                ActivityCompat.RequestPermissions(this, new String[] { "android.permission.ACCESS_NETWORK_STATE" }, 1);
                            }
                            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                            NetworkInfo netInfo = connectivityManager.ActiveNetworkInfo;
                            bool isOnline = netInfo.IsConnected;
                            if (isOnline)
                            {
                                syncstatus = 4;
                                sqconnection sqconn = new sqconnection();
                                // Orders go through syncorder rather than sync, with the same four
                                // arguments.
                                sqconn.syncorder(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        Toast.MakeText(this, "OrderNo" + bll.mOrderNo + " has been Saved", ToastLength.Short).Show();
                        // The order dialog is shown after the sync attempt, whether or not a
                        // network was found.
                        AlertDialog.Builder alertbox = new AlertDialog.Builder(this);
                        alertbox.SetTitle("EVSAVEL ERP CONNECT");
                        alertbox.SetMessage("Do you want to print?");   //ORDER  SYNC AND POPUP PRINT MESSAGE
                        alertbox.SetPositiveButton("Yes", async (senderAlert, args) =>
                        {
                            // printAsync is called without await, and the reset and restart follow
                            // at once.
                            printAsync();
                            Intent intent = new Intent(this, typeof(TabActivity));
                            // The order fields in bll are reset before the restart: parent "14",
                            // empty view mode, print mode and customer name, and spinner position
                            // -2. The new screen starts from these values.
                            bll.mParentID = "14";
                            bll.mViewMode = "";
                            bll.msetspinnerposition = -2;
                            bll.mview = 0;
                            bll.mPrint = "";
                            bll.mLname = "";
                            Finish();
                            StartActivity(intent);
                        });
                        alertbox.SetNegativeButton("Cancel", (senderAlert, args) =>
                        {

                            // Cancel clears the cart instead, and leaves the other bll order
                            // fields as they were.
                            bll.CartViewModels.Clear();
                            Toast.MakeText(this, "SAVED", ToastLength.Short).Show();
                            Intent intent = new Intent(this, typeof(TabActivity));
                            Finish();
                            StartActivity(intent);
                        });
                        Dialog dialog = alertbox.Create();
                        dialog.Show();
                    }
                }
                else  //OFFLINE SALE IS COMPLETED WITHOUT SYNC TO CLOUD !  IT CAN BE SYNCED WELL WHILE MOVING  FROM VIEW MODULE.IT IS SIMULTANIOUSLY CHECKED IN VIEW( OUT OF MEMORY ). JUST A SECONG FUNCTION
                {

                    // This branch writes nothing to the database. Both buttons switch bll to
                    // parent "1" with "offlinesale" as view and print mode, and restart
                    // TabActivity.
                    AlertDialog.Builder alertbox = new AlertDialog.Builder(this);
                    alertbox.SetTitle("EVSAVEL ERP CONNECT");
                    alertbox.SetMessage("Do you want to print?");

                    alertbox.SetPositiveButton("Yes", (senderAlert, args) =>
                    {    //OFFLINE ORDER...THIS IS A PDF RECIEPT PRINTING POP IT WILL FILP BACK TO GENERATE NEW REIEPT AND DISPLAYS FRESH BILL TO SALE NEWLY.
                        // mPrint is cleared before printAsync and set back to "offlinesale" before
                        // the restart, so printing runs with an empty print mode.
                        bll.mPrint = "";
                        bll.mParentID = "1";
                        printAsync();
                        Intent intent = new Intent(this, typeof(TabActivity));
                        bll.mViewMode = "offlinesale";
                        bll.mPrint = "offlinesale";
                        Finish();
                        StartActivity(intent);
                    });
                    alertbox.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                        Intent intent = new Intent(this, typeof(TabActivity));
                        bll.mParentID = "1";
                        bll.mViewMode = "offlinesale";
                        bll.mPrint = "offlinesale";
                        Finish();
                        StartActivity(intent);
                    });
                    Dialog dialog = alertbox.Create();
                    dialog.Show();
                }
            }
            catch (Exception ex)
            {
                // The toast joins mMsg and the exception text. For example, a failure in the third
                // line's stock update, after the second succeeded, shows "updated 1  " followed by
                // the error. The connection is closed and btnSave re-enabled so the user can save
                // again.
                Toast.MakeText(this, mMsg + "  " + ex.Message, ToastLength.Short).Show();
                bll.connection.Close();
                btnSave.Enabled = true;
            }

        }
        /// <summary>
        /// Writes bll.mNo into the vouchertable row for bll.mVchID, choosing the column by
        /// bll.mParentID: ReceiptNo for "7", OrderNo1 for "14" and orderno otherwise. For "14" it
        /// opens and closes the connection itself; for the other parents it runs on the caller's
        /// open connection.
        /// </summary>
        public void offlineUpdate(SqliteCommand cmd)
        {
            try
            {
                string mvchno = txtOrderNo.Text;
                string[] words = mvchno.Split('-');
                foreach (string word in words)
                {
                    // mvchno ends as the text after the last hyphen of txtOrderNo. For example,
                    // "SB-0015" gives "0015", and text without a hyphen stays whole.
                    mvchno = word.ToString();
                }
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                if (bll.mParentID == "7")
                {
                    cmd.CommandText = "update vouchertable set ReceiptNo='" + bll.mNo.ToString() + "' where VchID=@VchID";
                }
                else if (bll.mParentID == "14")
                {
                    bll.connection.Open();
                    cmd.CommandText = "update vouchertable set OrderNo1='" + bll.mNo.ToString() + "' where VchID=@VchID";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    // The command is disposed after the order update, and the shared ExecuteReader
                    // below is skipped for "14" because the update has already run here.
                    cmd.Dispose();
                    bll.connection.Close();
                }
                else
                {
                    cmd.CommandText = "update vouchertable set orderno='" + bll.mNo.ToString() + "' where VchID=@VchID";
                }
                if (bll.mParentID != "14")
                {
                    // For every parent except "14", the chosen update runs here, on the connection
                    // the caller left open.
                    SqliteDataReader reader = cmd.ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                // Errors are only toasted, so a failed number update does not stop the caller's
                // commit.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The cancel button acts by mode. Parent "7" returns to headingactivity, an offline sale
        /// restarts in that view, an offline order asks before deleting it, and otherwise the
        /// screen leaves the cart for the category list.
        /// </summary>
        private void Imgcartcancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (bll.mParentID == "7")
                {
                    Intent intent = new Intent(this, typeof(headingactivity));
                    Finish();
                    StartActivity(intent);
                }
                else if (bll.mPrint == "offlinesale")
                {
                    // This sets the same state the offline-sale print dialog leaves before it
                    // restarts the screen.
                    Intent intent = new Intent(this, typeof(TabActivity));
                    bll.mParentID = "1";
                    bll.mViewMode = "offlinesale";
                    bll.mPrint = "offlinesale";
                    Finish();
                    StartActivity(intent);
                }
                else if (bll.mPrint == "offlineorder")
                {
                    //PROMPT THE ALERT
                    AlertDialog.Builder alertbox = new AlertDialog.Builder(this);
                    alertbox.SetTitle("EVSAVEL ERP CONNECT");
                    alertbox.SetMessage("Are you sure you want to delete");
                    // Yes deletes every OrderTable row with bll.mOrderNo, then restarts in
                    // offline-order mode with parent "14". Cancel only closes the dialog.
                    alertbox.SetPositiveButton("Yes", (senderAlert, args) =>
                    {  //DELETE THE OFFLINEORDER WITH ORDERNO
                        using (var cmd = bll.connection.CreateCommand())
                        {
                            // The connection is opened after the command is created from it, and
                            // closed again before the restart.
                            bll.connection.Open();
                            cmd.CommandText = "delete from ordertable where OrderNo=@OrderNo";
                            cmd.Parameters.AddWithValue("@OrderNo", bll.mOrderNo);
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();
                            bll.connection.Close();
                        }
                        Intent intent = new Intent(this, typeof(TabActivity));
                        bll.mParentID = "14";
                        bll.mViewMode = "offlineorder";
                        bll.mPrint = "offlineorder";
                        Finish();
                        StartActivity(intent);
                    });
                    alertbox.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                        return;
                    });
                    Dialog dialog = alertbox.Create();
                    dialog.Show();
                }
                else
                {
                    // With viewcart "0" the screen leaves cart mode. The categories are rebound
                    // and the first entry of obj.sdata becomes categoryID; when there are no
                    // categories, categoryID keeps its value.
                    bll.viewcart = "0";
                    bll.viewcart = "0";
                    bindcategory();
                    tabvisibility();
                    if (obj.sdata.Count > 0)
                    {
                        categoryID = Convert.ToInt32(obj.sdata.ElementAt(0).Code.ToString());  //ALREADY BINDED ON FIRST LOADING OF TABACTIVITY
                    }
                    ls.Adapter = new Model6Adapter(this, Resource.Layout.category, getAllNotes());
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Reloads the customer list from customertable, rows with GroupName 'CUSTOMER', on each
        /// selection and reads the entry at the selected position. The spinner must list the same
        /// customers in the same order, or e.Position picks another customer or runs past the end.
        /// </summary>
        private void CustomerSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                using (var cmd = bll.connection.CreateCommand())
                {
                    //BIND THE CUSTOMERS AND CORRESPONDING DATA
                    bll.connection.Open();
                    cmd.CommandText = "SELECT Lname,LID,GSTIN,currentbalance from customertable where GroupName='CUSTOMER'";
                    SqliteDataReader reader = cmd.ExecuteReader();
                    obj.sdataCustomer.Clear();
                    while (reader.Read())
                    {
                        decimal balance;
                        balance = 0;
                        if (reader["currentbalance"].ToString() != "")
                        {
                            balance = Convert.ToDecimal((reader["currentbalance"].ToString()));
                        }
                        // The GSTIN is kept in the spinnerdata ccid field and the LID in Code, and
                        // the lines below read them back from there. An empty currentbalance
                        // becomes "0".
                        obj.sdataCustomer.Add(new spinnerdata()
                        {
                            ccid = (reader["GSTIN"].ToString()),
                            Name = (reader["Lname"].ToString()),
                            Code = (reader["LID"].ToString()),
                            balance = balance.ToString()
                        });
                    }
                }

                //BIND FINISHED

                bll.connection.Close();

                // These bll fields feed the later save: mLname and mGSTIN go into the TABLESALES
                // row, and mLID selects the customer's pending rows.
                bll.mLname = obj.sdataCustomer[e.Position].Name;  //OK TO COLLECT LNAME OF THE CUSTOMERS
                bll.mLID = Convert.ToInt32(obj.sdataCustomer[e.Position].Code.ToString());
                bll.mGSTIN = obj.sdataCustomer[e.Position].ccid.ToString();
                if (obj.sdataCustomer[e.Position].balance.ToString() == "")
                {
                    bll.mCurrentbalance = 0;
                }
                else
                {
                    bll.mCurrentbalance = Convert.ToDouble((obj.sdataCustomer[e.Position].balance.ToString()));
                }
                bll.msetspinnerposition = e.Position;  //TO LOAD THIS POSITION IN  VOUCHER IS UNBINDED...THIS POSITION WILL BE USED WHEN VOUCHE IS UNLCOEKD,FROM VEWMODEL TO SALE WITH POSITION
                bll.mspinnerposition = e.Position;  //TO LOAD THIS POSITION IN  VOUCHER IS UNBINDED...THIS POSITION WILL BE USED WHEN VOUCHE IS UNLCOEKD,FROM VEWMODEL TO SALE WITH POSITION

                // The voucher id is spliced into the count query below, so a null id is replaced
                // by "0" to keep that SQL valid.
                if (bll.mVchID == null)
                {
                    bll.mVchID = "0";
                }
                //(count no of items) REDUCE DATABASE USE
                bll.connection.Open();
                using (var cmd = bll.connection.CreateCommand())
                {

                    if (bll.mParentID == "14")//ORDER MODULE USE TEMPTABLE ONLY WITH LID AND NOT VCHID,SINCE VCHID IS THE TABSALE VOUCHETYPE
                    {
                        cmd.CommandText = "SELECT count(_Id) as Id from temptable  where LID=" + bll.mLID.ToString() + " and VchID=" + bll.mVchID;
                    }
                    else
                    {
                        cmd.CommandText = "SELECT count(_Id) as Id from TABLESALESITEM  where LID=" + bll.mLID.ToString() + " and VchID=" + bll.mVchID;
                        //IMP ***IT IS CONDITION WITH LID OF THE CUSTOMER....ON LID'S THE TABSALESITEM WILL BE COUNTED.
                    }
                    // The count of this customer's pending rows for the voucher type goes into
                    // bll.mnoofitems. Convert.ToInt16 caps the count at 32767.
                    SqliteDataReader reader1 = cmd.ExecuteReader();
                    while (reader1.Read())
                    {
                        bll.mnoofitems = Convert.ToInt16(reader1["Id"].ToString());
                    }
                    bll.connection.Close();
                }
                getnoofItems();  //UPDATING GRID WITH ITEMS OF RESPECTED CUSTOMER
                decimal currentBalance = Convert.ToDecimal(bll.mCurrentbalance);//CALCULATE PENDING AMOUNTF AND SHOW
                // Example: a balance of 1234.567 with bll.decimalpoint 2 shows as "Current Balance
                // : 1234.57".
                currentBalance = Math.Round(currentBalance, bll.decimalpoint);
                pending.Text = "Current Balance : " + currentBalance.ToString(); //DISPLAY THE BALNCE DIRECTLY FROM LEDGER ACCOUNT...I.E THE BALANCE AMOUNT FROM THE LAST BILL

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Copies the selected voucher type's id, name, cost centres and prefix into bll. The save
        /// later writes mVchID and uses mPrimaryCCIDS to find stock rows.
        /// </summary>
        private void VoucheTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                bll.mVchID = obj.sdataVoucherType.ElementAt(e.Position).Code.ToString();
                bll.mVchType = obj.sdataVoucherType.ElementAt(e.Position).Name.ToString();
                bll.mPrimaryCCIDS = obj.sdataVoucherType.ElementAt(e.Position).ccid.ToString();
                bll.mPrefix = obj.sdataVoucherType.ElementAt(e.Position).Prefix.ToString();

                // Both checks only warn. The values stay set, and the comma-separated or empty
                // cost-centre text is what the stock queries and the order insert then use.
                if (bll.mPrimaryCCIDS.Contains(","))
                {
                    Toast.MakeText(this, "Multiple costcentres has been selected for this vouchertype", ToastLength.Short).Show();
                }
                if (bll.mPrimaryCCIDS == "")
                {
                    Toast.MakeText(this, "No CostCentres Selected For This VocherType.Please Select CostCentre From VoucherType ", ToastLength.Short).Show();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Back always goes to headingactivity and finishes this screen, whatever the cart holds.
        /// It ends the cart mode as a save does, so the next list tap is not taken for a cart line.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                bll.viewcart = "0";
                Intent intent = new Intent(this, typeof(headingactivity));
                Finish();
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
    }
}
