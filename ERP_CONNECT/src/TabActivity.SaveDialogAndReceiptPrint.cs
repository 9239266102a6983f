/*
 * Runs the save-cart dialog of TabActivity and builds the text for printed receipts and invoices.
 * savedialogue fills the dialog from the activity's total fields and wires handlers: the spinner
 * writes the chosen payment mode into strMOP, and the cash-discount field recomputes the shown net
 * amount. Cancelling and canc() both restart TabActivity, and canc() first deletes the stored rows
 * for bll.mLID. The print methods only append text to the printBuilder fields and nothing here
 * empties them, so each receipt is added after whatever those builders already hold. getPrintPalm
 * prints strMOP, so the spinner choice made in the dialog shows up on the invoice.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Java.IO;
using Mono.Data.Sqlite;
using PALMBINDING;
using System;
using System.Collections.Generic;
using System.Linq;
using static ERP_CONNECT.bll;
namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Builds and shows the save dialog, then returns at once; saving, cancelling and discount
        /// edits all happen later through the handlers attached at the end.
        /// </summary>
        public void savedialogue()
        {


            // The inflated view and its widgets are kept in fields, so the click and text handlers
            // below can reach them after this method has returned.
            View view = LayoutInflater.Inflate(Resource.Layout.saveCart, null);
            builder = new Android.App.AlertDialog.Builder(this);
            builder.SetView(view);
            idlinMOp = view.FindViewById<LinearLayout>(Resource.Id.idlinMOp);
            idspinnerMOP = view.FindViewById<Spinner>(Resource.Id.idspinnerMOP);
            btnSave= view.FindViewById<Button>(Resource.Id.btnSave);
            btnCancelsave= view.FindViewById<Button>(Resource.Id.btnCancelsave);
             txtgrossSave = view.FindViewById<TextView>(Resource.Id.txtgrossSave);
            txttotalrateDisc = view.FindViewById<TextView>(Resource.Id.txttotalrateDisc);
            txtcgst = view.FindViewById<TextView>(Resource.Id.txtcgst);
            txtsgst = view.FindViewById<TextView>(Resource.Id.txtsgst);
            txtigst = view.FindViewById<TextView>(Resource.Id.txtigst);
            txttotalKFC = view.FindViewById<TextView>(Resource.Id.txttotalKFC);
            txttaxable = view.FindViewById<TextView>(Resource.Id.txttaxable);
            txttax = view.FindViewById<TextView>(Resource.Id.txttax);
            txtNetAmtSave = view.FindViewById<TextView>(Resource.Id.txtNetAmtSave);
            txtcashdisc = view.FindViewById<EditText>(Resource.Id.txtcashdisc);
            idlinsaveGSTlabel = view.FindViewById<LinearLayout>(Resource.Id.idlinsaveGSTlabel);
            idlinsaveGSTDisplay = view.FindViewById<LinearLayout>(Resource.Id.idlinsaveGSTDisplay);
            // The totals are read from fields that are already filled when the dialog opens. These
            // lines only display them and do not recompute anything.
            txtgrossSave.Text = totalgross.ToString();
            txttotalrateDisc.Text = totalRateDisc.ToString();
            txtcgst.Text = totalcgst.ToString();
            txtsgst.Text = totalsgst.ToString();
            txtigst.Text = totaligst.ToString();
            txtcashdisc.Text = CashDiscount;
            txttaxable.Text = totaltaxable.ToString();
            txttax.Text = totaltax.ToString();
            // Only the KFC total is rounded, to bll.decimalpoint places; for example, 12.3456 with
            // decimalpoint 2 shows as 12.35. The other totals show with whatever scale they
            // already have.
            txttotalKFC.Text = Math.Round(Convert.ToDecimal(totalKFC.ToString()), bll.decimalpoint).ToString();
            // The net shown on opening takes off the CashDiscount text loaded into the field, as
            // the TextChanged handler does once the text is edited.
            decimal cashdiscount = 0;
            // There is no try block in this method, so a CashDiscount text that cannot be parsed
            // throws out of savedialogue and is not turned into a toast here.
            if(txtcashdisc.Text != "")
            {
                cashdiscount = Convert.ToDecimal(txtcashdisc.Text);
            }
            txtNetAmtSave.Text = (totalNetAmt - cashdiscount).ToString();
            // Clearing MOP first keeps repeated openings from adding the three modes again. The
            // list positions 0, 1 and 2 are the indexes used by SetSelection below.
            MOP.Clear();
            MOP.Add("CASH");
            MOP.Add("CREDIT");
            MOP.Add("CARD");
            ArrayAdapter MOPadapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, MOP);
            idspinnerMOP.Adapter = MOPadapter;
            // The spinner opens on the payment mode chosen last. A strMOP that matches none of the
            // three leaves the spinner at its default position.
            if (strMOP == "CASH")
            {
                idspinnerMOP.SetSelection(0);
            }
            else if (strMOP == "CREDIT")
            {
                idspinnerMOP.SetSelection(1);
            }
            else if (strMOP == "CARD")
            {
                idspinnerMOP.SetSelection(2);
            }
            // With tax mode "3" the GST label and value rows are hidden. Their text is still
            // filled in above, so only the visibility changes.
            if (bll.mtaxmode == "3")
            {
                idlinsaveGSTDisplay.Visibility = ViewStates.Gone;
                idlinsaveGSTlabel.Visibility = ViewStates.Gone;
            }
         
            // The handlers are attached only after all the text has been set, so assigning
            // txtcashdisc.Text above does not fire Txtcashdisc_TextChanged. That is why the
            // opening net amount is computed by hand above. Each opening binds fresh view objects,
            // so the handlers do not pile up on earlier dialogs.
            btnSave.Click += BtnSave_Click;
            btnCancelsave.Click += BtnCancel_Click1;
            idspinnerMOP.ItemSelected += IdspinnerMOP_ItemSelected;
            txtcashdisc.TextChanged += Txtcashdisc_TextChanged;
            MOPadapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            builder.Create();
            builder.Show();
        }

        /// <summary>
        /// Stores the displayed text of the chosen item, such as "CREDIT", in strMOP. getPrintPalm
        /// later prints that text as the MOP line.
        /// </summary>
        private void IdspinnerMOP_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            strMOP = idspinnerMOP.SelectedItem.ToString();
        }

        /// <summary>
        /// Sets the static bll flags and then restarts TabActivity. The flags are static, so they
        /// outlive this instance, which Finish ends.
        /// </summary>
        private void BtnCancel_Click1(object sender, EventArgs e)
        {
            try
            {
                bll.msave = 1;
                bll.viewcart = "1";
                Intent ik = new Intent(this, typeof(TabActivity));
                // Finish only asks for this activity to close, so the StartActivity call that
                // follows still launches the new instance.
                Finish();
                StartActivity(ik);
            }
            catch (Exception ex) { Toast.MakeText(this, ex.Message, ToastLength.Long).Show(); }
        }

        /// <summary>
        /// Recomputes the net amount from totalNetAmt on every edit instead of from the value on
        /// screen, so edits never stack. For example, with totalNetAmt 500, typing "2" shows 498
        /// and then "20" shows 480. This handler changes only the displayed net amount.
        /// </summary>
        private void Txtcashdisc_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                // An empty field shows the net amount without cash discount. Non-numeric text
                // throws inside Convert.ToDecimal and is reported as a toast.
                if (txtcashdisc.Text != "")
                {
                    txtNetAmtSave.Text = (totalNetAmt - Convert.ToDecimal(txtcashdisc.Text)).ToString();
                }
                else
                {
                    txtNetAmtSave.Text = totalNetAmt.ToString();
                }
             
            }
            catch (Exception x) { Toast.MakeText(this, x.Message, ToastLength.Long).Show(); }
        }

        private void BtnSave_Click1(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Removes the stored rows for the ledger bll.mLID and then restarts the activity. When
        /// bll.mVchID is "14" it deletes only from temptable. For any other value it deletes from
        /// TABLESALES by LedgerID and then from TABLESALESITEM by LID. Each delete runs as its own
        /// command, with no transaction around them.
        /// </summary>
        public void canc()
        {
            try
            {
                if (bll.mVchID == "14")
                {
                    using (SqliteCommand command = bll.connection.CreateCommand())
                    {
                        // The shared bll.connection is opened just for this command and closed
                        // right after it.
                        bll.connection.Open();
                        command.CommandText = "delete from temptable where LID=@lid";
                        command.Parameters.AddWithValue("@lid", bll.mLID);
                        command.ExecuteNonQuery();
                        command.Dispose();
                        bll.connection.Close();
                    }
                }
                else
                {
                    using (SqliteCommand command1 = bll.connection.CreateCommand())
                    {
                        // Closing before opening means Open always starts from the closed state,
                        // whatever an earlier step left behind.
                        bll.connection.Close();
                        bll.connection.Open();
                        command1.CommandText = "delete from TABLESALES where LedgerID=@lid";
                        command1.Parameters.AddWithValue("@lid", bll.mLID);
                        command1.ExecuteNonQuery();
                        command1.Dispose();
                        bll.connection.Close();

                    }
                    // This delete runs separately from the one above. If it fails, the TABLESALES
                    // rows removed by the first delete stay removed.
                    using (SqliteCommand command2 = bll.connection.CreateCommand())
                    {
                        bll.connection.Close();
                        bll.connection.Open();
                        command2.CommandText = "delete from TABLESALESITEM where LID=@lid";
                        command2.Parameters.AddWithValue("@lid", bll.mLID);
                        command2.ExecuteNonQuery();
                        command2.Dispose();
                        bll.connection.Close();

                    }

                }
                // The restart happens only when every delete succeeded. On failure the catch shows
                // a toast and the current activity stays open.
                Intent ins = new Intent(this, typeof(TabActivity));
                Finish();
                StartActivity(ins);
            }
            catch (Exception x)
            {
                // Closes the shared connection that a failed command may have left open.
                bll.connection.Close();
                Toast.MakeText(this, x.Message, ToastLength.Long).Show();
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled before saving so a second tap cannot submit the order
                // twice. It is not re-enabled here; a refused CREDIT re-enables it.
                btnSave.Enabled = false;

                // The progress dialog is shown and dismissed on the same thread, around a direct
                // call to InsertAndSaveTask.
                progressDialog = Android.App.ProgressDialog.Show(this, "", "Please wait while updating...", true);
                progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                progressDialog.Indeterminate = true;

                    // InsertAndSaveTask is called like an event handler, with this activity as the
                    // sender and empty event arguments.
                    InsertAndSaveTask(this, EventArgs.Empty);
                // Reached only when InsertAndSaveTask returns normally. If it throws, control goes
                // straight to the toast below and this Dismiss is skipped.
                progressDialog.Dismiss();
            }
            catch (Exception ex) { Toast.MakeText(this, ex.Message, ToastLength.Long).Show(); }
        }
        /// <summary>
        /// Switches the screen back to adding items. It sets the static edit flags, updates tab
        /// visibility, picks a category and rebuilds the item list.
        /// </summary>
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // These bll fields are static, so the edit state they record lasts beyond this
                // handler.
                bll.edit = "1";
                bll.offlineedit = true;
                bll.viewcart = "0";
                bll.viewcart = "0";
                bll.addEdit = "1";
                tabvisibility();
                // The category comes from the Code of the first sdata entry, parsed as an integer.
                // A non-numeric code throws, which shows a toast and skips rebuilding the adapter.
                if (obj.sdata.Count > 0)
                {
                    categoryID = Convert.ToInt32(obj.sdata.ElementAt(0).Code.ToString());
                }
                else
                {
                    // With no sdata entries, bindcategory() is called and categoryID is set to 1.
                    bindcategory();
                    categoryID = 1;
                }
                // The adapter is rebuilt only after categoryID has been chosen, so getAllNotes()
                // runs with that value already set.
                ls.Adapter = new Model6Adapter(this, Resource.Layout.Model6View, getAllNotes());
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Appends a narrow cash receipt. The leading lines and company name go to printBuilder0
        /// and everything after them goes to printBuilder. The customer name comes from bll.mLname,
        /// and the balance, cash and narration come from the receipt screen's text fields.
        /// </summary>
        public void getPrintReceipt2Inch(string OrderNo, string Name, string Date)
        {
            try
            {

                // Called first, before companyname, Address and phone are appended below.
                getcompanydetails();
                printBuilder0.Append("\n");
                printBuilder0.Append("\n");
                // The indents are fixed counts (3, 4, 1 and 6 spaces) and are not worked out from
                // the text length, so longer text runs past the centre.
                for (int i = 0; i < 3; i++)
                {
                    printBuilder0.Append(" ");
                }
                printBuilder0.Append(companyname);
                printBuilder0.Append("\n");
                for (int c = 0; c < 4; c++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(Address);
                printBuilder.Append("\n");
                for (int c = 0; c < 1; c++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(phone);
                printBuilder.Append("\n");
                for (int c = 0; c < 6; c++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("CASH RECEIPT");
                printBuilder.Append("\n");
                printBuilder.Append(".............................");
                printBuilder.Append("\n");
                // A null Date or OrderNo throws a NullReferenceException here. It becomes a toast,
                // but the lines already appended stay in the builders.
                printBuilder.Append("Date     : " + Date.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("InvNo    : " + OrderNo.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Name     : " + bll.mLname.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Voucher  : " + bll.mVchType);
                printBuilder.Append("\n");
                // The balance, cash and narration are printed exactly as typed in their text
                // fields, with no number formatting.
                printBuilder.Append("OB       : " + txtCustomerBalnce.Text);
                printBuilder.Append("\n");
                printBuilder.Append("Cash     : " + txtReceiptAmount.Text);
                printBuilder.Append("\n");
                printBuilder.Append("Narration: " + txtNarration.Text);
                printBuilder.Append("\n");
                printBuilder.Append("==============================");
                printBuilder.Append("\n");
                printBuilder.Append("SalesMan : ");
                printBuilder.Append("\n");
                printBuilder.Append("Received By : ");
                printBuilder.Append("\n");
                for (int i = 0; i < 6; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("***!Thank You!***");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Appends a receipt to printBuilder alone. The company header and voucher details come
        /// first, then a customer/amount table with the customer name wrapped at 18 characters and
        /// the receipt amount placed to its right.
        /// </summary>
        public void getPrintPalmReceipt(string OrderNo, string Name, string Date)
        {
            String str;
            int length;
            int rem;
            int level;
            try
            {

                // Called first, before companyname, Address, phone and kgst are appended below.
                getcompanydetails();

                printBuilder.Append("\n");
                printBuilder.Append("\n");
                for (int i = 0; i < 3; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(companyname);
                printBuilder.Append("\n");
                for (int i = 0; i < 4; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(Address);
                printBuilder.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(phone);
                printBuilder.Append("\n");
                for (int i = 0; i < 4; i++)
                {
                    printBuilder.Append(" ");
                }
                // With tax mode "3", kgst is printed without the "GSTIN:" label, just as that mode
                // hides the GST rows in the save dialog.
                if(bll.mtaxmode=="3")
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
                printBuilder.Append("Date : " + Date.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("InvNo : " + OrderNo.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Name : " + bll.mLname.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Voucher : " + bll.mVchType);
                printBuilder.Append("\n");
                for (int i = 0; i < 6; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("RECEIPT");
                printBuilder.Append("\n");
                printBuilder.Append("________________________________");
                printBuilder.Append("\n");
                printBuilder.Append("Customer");
                for (int i = 0; i < 15; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("Amount");
                printBuilder.Append("\n");
                printBuilder.Append("________________________________");
                printBuilder.Append("\n");
                str = bll.mLname;
                length = str.Length;
                rem = 0;
                level = 18;
                int count = 0;
                // Names longer than 18 characters are split into consecutive pieces of 18, with a
                // shorter last piece. For example, a 40-character name becomes pieces of 18, 18
                // and 4.
                if (length > 18)
                {
                    List<string> nameChunks = new List<string>();
                    // Trace for 40 characters: the first pass takes Substring(0,18) and sets j to
                    // 18. The second pass has 40-36 less than 18, so rem = 40-18 = 22, which is
                    // capped to 18, giving Substring(18,18). The third pass gives rem = 40-36 = 4,
                    // giving Substring(36,4). Then 54 is at least 40, so the loop breaks. The loop
                    // always ends after the shorter-piece branch, so rem holds the length of the
                    // last piece.
                    for (int j = 0; j <= length; j++)
                    {
                        count = count + 1;
                        rem = 18 * count;
                        if (length - rem < 18 && j != 0)
                        {
                            rem = length - 18 * (count - 1);
                            if (rem > 18 && rem != 18)
                            {
                                rem = 18;
                            }
                            j = j - 1;
                        }
                        else
                        {
                            rem = 18;
                            j = level * (count - 1);
                        }
                        nameChunks.Add(str.Substring(j, rem));
                        j = level * count;
                        if (level * count >= length)
                            break;
                    }
                    // The pieces are joined by a newline and three spaces, so each continuation
                    // line is indented by three.
                    int chunkNumber = 1;
                    for (int chunkIndex = 0; chunkIndex < nameChunks.Count; chunkIndex++)
                    {
                        printBuilder.Append(nameChunks[chunkIndex].ToString());
                        if (chunkNumber < nameChunks.Count)
                        {
                            printBuilder.Append("\n");
                            printBuilder.Append(" ");
                            printBuilder.Append(" ");
                            printBuilder.Append(" ");
                        }
                        chunkNumber++;
                    }

                }
                else
                {
                    printBuilder.Append(str);
                    rem = 18 - length;
                }
                // A short name ends up padded to 21 columns: a 10-character name has rem = 8 and
                // gets 11 spaces. The last line of a wrapped name is 3 + rem + (21 - rem) = 24
                // columns before the amount; with the 40-character example, 3 + 4 + 17 spaces.
                if (length > 18)
                {
                    for (int a = 0; a < (18 - (rem - 3)); a++)
                    {
                        printBuilder.Append(" ");
                    }
                }
                else
                {
                    for (int a = 0; a < (rem + 3); a++)
                    {
                        printBuilder.Append(" ");
                    }
                }
                // The amount is printed exactly as typed in txtReceiptAmount.
                printBuilder.Append(txtReceiptAmount.Text);
                printBuilder.Append("\n");
                printBuilder.Append("================================");
                printBuilder.Append("\n");
                printBuilder.Append("SalesMan : ");
                for (int i = 0; i < 5; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("Received By : ");
                printBuilder.Append("\n");
                for (int i = 0; i < 6; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("***!Thank You!***");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Appends a wide receipt spread over five builders. printBuilder0 gets the opening lines
        /// and company name, printBuilder the address through the voucher line, printBuilder1 the
        /// RECEIPT title, printBuilder2 the table and footer, and printBuilder3 the closing thanks.
        /// The customer name wraps at 30 characters.
        /// </summary>
        public void getPrintReceipt(string OrderNo, string Name, string Date)
        {
            string str;
            int length;
            int rem;
            int level;
            try
            {

                // Called first, before companyname, Address, phone and kgst are appended below.
                getcompanydetails();

                printBuilder0.Append("\n");
                printBuilder0.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder0.Append(" ");
                }
                printBuilder0.Append(companyname);
                // printBuilder starts with this newline, which ends the company-name line that
                // sits in printBuilder0.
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
                for (int i = 0; i < 10; i++)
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
                printBuilder.Append("............................................");
                printBuilder.Append("\n");
                printBuilder.Append("Date : " + Date.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("InvNo : " + OrderNo.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Name : " + bll.mLname.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Voucher : " + bll.mVchType);
                printBuilder.Append("\n");
                // printBuilder1 gets only the indented title with no newline, and printBuilder2
                // begins with the rule line.
                for (int i = 0; i < 7; i++)
                {
                    printBuilder1.Append(" ");
                }
                printBuilder1.Append("RECEIPT");
                printBuilder2.Append("____________________________________________");
                printBuilder2.Append("\n");
                printBuilder2.Append("Customer");
                for (int i = 0; i < 25; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Amount");
                printBuilder2.Append("\n");
                printBuilder2.Append("____________________________________________");
                printBuilder2.Append("\n");
                str = bll.mLname;
                length = str.Length;
                rem = 0;
                level = 30;
                int count = 0;
                // This is the same split as in getPrintPalmReceipt, but with 30 characters: a
                // 70-character name becomes pieces of 30, 30 and 10, joined by a newline and three
                // spaces.
                if (length > 30)
                {
                    List<string> nameChunks = new List<string>();
                    for (int j = 0; j <= length; j++)
                    {
                        count = count + 1;
                        rem = 30 * count;
                        if (length - rem < 30 && j != 0)
                        {
                            rem = length - 30 * (count - 1);
                            if (rem > 30 && rem != 30)
                            {
                                rem = 30;
                            }
                            j = j - 1;
                        }
                        else
                        {
                            rem = 30;
                            j = level * (count - 1);
                        }
                        nameChunks.Add(str.Substring(j, rem));
                        j = level * count;
                        if (level * count >= length)
                            break;
                    }
                    int chunkNumber = 1;
                    for (int chunkIndex = 0; chunkIndex < nameChunks.Count; chunkIndex++)
                    {
                        printBuilder2.Append(nameChunks[chunkIndex].ToString());
                        if (chunkNumber < nameChunks.Count)
                        {
                            printBuilder2.Append("\n");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                            printBuilder2.Append(" ");
                        }
                        chunkNumber++;
                    }

                }
                else
                {
                    printBuilder2.Append(str);
                    rem = 30 - length;
                }

                // A short name is padded to 33 columns: a 12-character name has rem = 18 and gets
                // 21 spaces. A wrapped name's last line reaches 3 + rem + (33 - rem) = 36 columns;
                // for the 70-character example, 3 + 10 + 23.
                if (length>30)
                {
                    for (int a = 0; a < (30 - (rem - 3)); a++)
                    {
                        printBuilder2.Append(" ");
                    }
                }
                else
                {
                    for (int a = 0; a < (rem + 3); a++)
                    {
                        printBuilder2.Append(" ");
                    }
                }
                printBuilder2.Append(txtReceiptAmount.Text);
                printBuilder2.Append("\n");
                printBuilder2.Append("\n");
                printBuilder2.Append("============================================");
                printBuilder2.Append("\n");
                printBuilder2.Append("\n");
                printBuilder2.Append("SalesMan : ");
                for (int i = 0; i < 13; i++)
                {
                    printBuilder2.Append(" ");
                }
                printBuilder2.Append("Received By : ");
                printBuilder2.Append("\n");
                printBuilder2.Append("\n");
                // The thanks line goes into printBuilder3 with no trailing newline.
                for (int i = 0; i < 3; i++)
                {
                    printBuilder3.Append(" ");
                }
                printBuilder3.Append("***!Thank You!***");
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Appends an itemised invoice to printBuilder from bll.CartViewModels. It prints the
        /// header, a row per cart line with the name wrapped at 8 characters, the summed quantity
        /// and total, then a summary block that depends on bll.mParentID. It returns the same list
        /// object it read.
        /// </summary>
        List<CartViewModel> getPrintPalm(string OrderNo, string Name, string Date, string time)
        {
            try
            {

                // Called first, before companyname, Address, phone and kgst are appended below.
                getcompanydetails();
                decimal amt = 0;
                decimal qty = 0;
                decimal rate = 0;
                decimal discAmt = 0;
                decimal salvalue = 0;

                printBuilder.Append("\n");
                printBuilder.Append("\n");

                for (int i = 0; i < 1; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(companyname);
                printBuilder.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(Address);
                printBuilder.Append("\n");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder.Append(" ");
                }
                // The company phone and bll.mMobile share one line, separated by a comma.
                printBuilder.Append(phone+","+bll.mMobile);
                printBuilder.Append("\n");

                if (bll.mtaxmode == "3")
                {
                    printBuilder.Append(kgst);
                }
                else
                {
                    printBuilder.Append("GSTIN:" + kgst);
                }
                printBuilder.Append("\n");
                printBuilder.Append("........................");
                printBuilder.Append("\n");
                // The date string is parsed with Convert.ToDateTime and printed as two-digit day,
                // two-digit month and four-digit year, joined by dashes. A string that cannot be
                // parsed throws, which leaves a partial header in printBuilder and shows a toast.
                DateTime Date1 = Convert.ToDateTime(Date.ToString());
                printBuilder.Append("Date  : " + Date1.ToString("dd-MM-yyyy"));
                // For mParentID "14", the SALES ORDER title below, the payment-mode line is left
                // out.
                if (bll.mParentID != "14")
                {
                    printBuilder.Append("\n");
                    printBuilder.Append("MOP   : " + strMOP);
                }
                printBuilder.Append("\n");
                printBuilder.Append("InvNo : " + OrderNo.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("Name  : " + bll.mLname.ToString());
                printBuilder.Append("\n");
                // The GSTIN line appears only when bll.mGSTIN is non-null. The StateCode line
                // appears only when the tax mode is not "3", and there a null bll.mstate would
                // throw.
                if(bll.mGSTIN != null)
                { 
                printBuilder.Append("GSTIN : " + bll.mGSTIN.ToString());
                    printBuilder.Append("\n");
                }
                if (bll.mtaxmode!="3")
                {
                    printBuilder.Append("StateCode : " + bll.mstate.ToString());
                    printBuilder.Append("\n");
                }
                if(bll.mpartyaddress!=null)
                {
                    // Newlines are removed so the address prints on one line. This overwrites
                    // bll.mpartyaddress itself, so the change stays for later reads.
                    if (bll.mpartyaddress.Contains("\n"))
                    {
                        bll.mpartyaddress = bll.mpartyaddress.Replace("\n", "");
                    }
                    printBuilder.Append("Addres:" + bll.mpartyaddress.ToString());
                    printBuilder.Append("\n");
                }
                if (bll.mpartyphone != null)
                {
                    printBuilder.Append("Phone : " + bll.mpartyphone.ToString());
                }
                // This newline is added even when no phone line was printed.
                printBuilder.Append("\n");
                for (int i = 0; i < 4; i++)
                {
                    printBuilder.Append(" ");
                }
                // The title depends on mParentID: "1" gives TAX INVOICE, "14" gives SALES ORDER
                // and any other value gives SALES RETURN.
                if (bll.mParentID == "1")
                {
                    printBuilder.Append("TAX INVOICE");
                }
                else if (bll.mParentID == "14")
                {
                    printBuilder.Append("SALES ORDER");
                }
                else
                {
                    printBuilder.Append("SALES RETURN");
                }

                printBuilder.Append("\n");
                printBuilder.Append("________________________");
                printBuilder.Append("\n");
                printBuilder.Append("No");
                printBuilder.Append(" ");
                printBuilder.Append("ItemName");
                for (int i = 0; i < 1; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("Qty");
                printBuilder.Append(" ");
                printBuilder.Append("Amount");
                printBuilder.Append("\n");
                printBuilder.Append("________________________");
                for (int c = 0; c < bll.CartViewModels.Count; c++)
                {
                    printBuilder.Append("\n");
                    string resultstring, a;
                    int length;
                    string str = null;
                    // The serial number is right-aligned in two columns. A single digit gets a
                    // leading space, so item 7 prints " 7 " and item 12 prints "12 ". Numbers of
                    // three or more digits get no space and push the row right.
                    int serialnumberlength = (c + 1);
                    serialnumberlength = serialnumberlength.ToString().Length;
                    resultstring = serialnumberlength.ToString() ;
                    a = (new Decimal(2) - Convert.ToDecimal(resultstring)).ToString();
                    Int16 convertstr = Convert.ToInt16(resultstring );
                    if (convertstr == 1)
                    {
                        printBuilder.Append(" ");
                    }
                    printBuilder.Append(c + 1);
                    printBuilder.Append(" ");
                    str = bll.CartViewModels[c].Name.ToString();
                    length = str.Length;
                    int rem = 0;
                    int level = 8;
                    int count = 0;
                    // Item names longer than 8 characters are split into pieces of 8 using the
                    // same loop as the receipts, so a 20-character name becomes 8, 8 and 4. The
                    // three-space indent lines each continuation up under the name column, after
                    // "No ".
                    if (length > 8)
                    {
                        List<string> nameChunks = new List<string>();
                        for (int j = 0; j <= length; j++)
                        {
                            count = count + 1;
                            rem = 8 * count;
                            if (length - rem < 8 && j != 0)
                            {
                                rem = length - 8 * (count - 1);
                                if (rem > 8 && rem != 8)
                                {
                                    rem = 8;
                                }
                                j = j - 1;
                            }
                            else
                            {
                                rem = 8;
                                j = level * (count - 1);
                            }
                            nameChunks.Add(str.Substring(j, rem));
                            j = level * count;
                            if (level * count >= length)
                                break;
                        }
                        int chunkNumber = 1;
                        for (int i = 0; i < nameChunks.Count; i++)
                        {
                            printBuilder.Append(nameChunks[i].ToString());
                            if (chunkNumber < nameChunks.Count)
                            {
                                this.printBuilder.Append("\n");
                                this.printBuilder.Append(" ");
                                this.printBuilder.Append(" ");
                                this.printBuilder.Append(" ");
                            }
                            chunkNumber++;
                        }

                    }
                    else
                    {
                        printBuilder.Append(bll.CartViewModels[c].Name.ToString());
                        rem = 8 - length;
                    }
                    // Padding puts the quantity at column 12. A 5-character name has rem = 3 and
                    // gets 4 spaces, giving 3 + 5 + 4. A wrapped name whose last piece is 4 gets 9
                    // - 4 = 5 spaces, giving 3 + 4 + 5.
                    if (length > 8)
                    {
                        for (int a1 = 0; a1 < (8 - (rem - 1)); a1++)
                        {
                            printBuilder.Append(" ");
                        }
                    }
                    else
                    {
                        for (int a1 = 0; a1 < rem+1; a1++)
                        {
                            printBuilder.Append(" ");
                        }
                    }
                    // The quantity is padded to two characters. A longer quantity gets no padding
                    // and shifts the amount right.
                    printBuilder.Append(bll.CartViewModels[c].qty.ToString());
                    int qtylength = bll.CartViewModels[c].qty.ToString().Length;
                    int result = 2 - qtylength;
                    for (int u = 0; u < result; u++)
                    {
                        printBuilder.Append(" ");
                    }
                    // The line total is formatted with the bll.mBIZAMT format and left-padded to
                    // five characters. A longer result is printed without padding.
                    string lineto = bll.CartViewModels[c].total.ToString();
                    lineto = decimal.Parse(lineto).ToString(bll.mBIZAMT);
                    int alen = 5 - lineto.Length;
                    for (int u =0;u<alen;u++)
                    {
                        printBuilder.Append(" ");
                    }
                    printBuilder.Append(lineto);
                    // amt sums the line totals and feeds the totals row and the sales-order
                    // BillAmt.
                    amt = amt + System.Convert.ToDecimal(bll.CartViewModels[c].total.ToString());
                    // The quantity is accumulated as a decimal, so a quantity that is not a whole
                    // number is summed too.
                    qty = qty + System.Convert.ToDecimal(bll.CartViewModels[c].qty.ToString());
                    rate = rate + System.Convert.ToDecimal(bll.CartViewModels[c].rate.ToString());
                    discAmt = discAmt + System.Convert.ToDecimal(bll.CartViewModels[c].ItemDiscountAmt.ToString());
                    // salvalue sums each line's Amount and becomes the base of BillAmt for the
                    // other vouchers.
                    salvalue = salvalue + System.Convert.ToDecimal(bll.CartViewModels[c].Amount.ToString());
                    printBuilder.Append("\n");
                }
                printBuilder.Append("\n");
                printBuilder.Append("________________________");
                printBuilder.Append("\n");
                // The totals row sits under the Qty and Amount columns: 13 spaces, the summed
                // quantity, then the formatted amt.
                for (int i = 0; i < 13; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(qty);
                for (int i = 0; i < 1; i++)
                {
                    printBuilder.Append(" ");
                }
                string totalText = amt.ToString();
                totalText = decimal.Parse(totalText).ToString(bll.mBIZAMT);
                printBuilder.Append(totalText);
                printBuilder.Append("\n");
                
                printBuilder.Append("========================");
                string billAmount = null;
                // Vouchers other than "14" get a summary of cash discount, taxable value, tax and
                // bill amount.
                if (bll.mParentID != "14")
                { 
                printBuilder.Append("\n");
                for (int i = 0; i < 2; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("CashDisc :");
                printBuilder.Append(" ");
                string cashDisc = "0";
                    // The printed discount comes from bll.mCashDiscount, not from the field's
                    // text. While txtcashdisc is null, as before savedialogue has bound it, the
                    // discount prints as 0.
                    if (txtcashdisc != null)
                    {
                        cashDisc = bll.mCashDiscount;
                    }
                // A null or non-numeric bll.mCashDiscount makes decimal.Parse throw, which ends
                // the invoice here and shows a toast.
                cashDisc = decimal.Parse(cashDisc).ToString(bll.mBIZAMT);
                int discountlength = 5 - cashDisc.Length;
                for (int a = 0; a < discountlength; a++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(cashDisc);
                printBuilder.Append("\n");
                for (int i = 0; i < 2; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("Taxable  :");
                printBuilder.Append(" ");
                string taxable = totaltaxable.ToString();
                taxable = decimal.Parse(taxable).ToString(bll.mBIZAMT);
                int taxablelength = 5 - taxable.Length;
                for (int a = 0; a < taxablelength; a++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(taxable);
                printBuilder.Append("\n");
                for (int i = 0; i < 7; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("Tax :");
                string tax = totaltax.ToString();
                tax = decimal.Parse(tax).ToString(bll.mBIZAMT);
                int taxlength = 5 - tax.Length;
                for (int a = 0; a < taxlength; a++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(tax);
                printBuilder.Append("\n");
                for (int i = 0; i < 2; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("BillAmt  :");
                // BillAmt is salvalue + tax - cash discount, using the tax and discount strings
                // already formatted above. For example, 1000 + 50 - 20 gives 1030. The result is
                // not formatted again with bll.mBIZAMT.
                billAmount = salvalue.ToString();
                billAmount = decimal.Parse(billAmount).ToString(bll.mBIZAMT);
                    billAmount = (Convert.ToDecimal(billAmount) + Convert.ToDecimal(tax) - Convert.ToDecimal(cashDisc)).ToString();
                // The bill amount is padded to four characters, one fewer than the other summary
                // values.
                int bamtlength = 4 - billAmount.Length;
                for (int a = 0; a < bamtlength; a++)
                {
                    printBuilder.Append(" ");
                }
                }
                // This branch also supplies the bill amount for the other vouchers, since billAmount was
                // computed above without being appended.
                if (bll.mParentID == "14")
                {
                    printBuilder.Append("\n");
                    for (int i = 0; i < 2; i++)
                    {
                        printBuilder.Append(" ");
                    }
                    // A sales order's BillAmt is amt, the plain sum of the line totals, with no
                    // tax or discount and no bll.mBIZAMT formatting.
                    printBuilder.Append("BillAmt  :");
                    printBuilder.Append(" ");
                    printBuilder.Append(" ");
                    printBuilder.Append(amt);
                }
                else
                {
                    printBuilder.Append(billAmount);
                }

                printBuilder.Append("\n");
                printBuilder.Append("========================");
                printBuilder.Append("\n");


                // After the footer and thanks, the lines holding a single space or nothing add
                // blank space at the end of the invoice.
                printBuilder.Append("\n");
                printBuilder.Append("SalesMan ");
                for (int i = 0; i < 2; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("Received By ");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                for (int i = 0; i < 4; i++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("*!Thank You!*");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            // This return follows the catch, so the list is returned even when building the text
            // failed partway. It is the bll.CartViewModels list itself, not a copy.
            return bll.CartViewModels;
        }


    }
}
