/*
 * Reads the header fields for printing from the shared preferences, TABLECOMPANY and the selected
 * customer's row, stores a receipt in TABLERECEIPT, and prints the current document on a Palmtec
 * or a bonded Bluetooth printer. The SQLite connection in bll is shared, and each method opens and
 * closes it around every command instead of holding it open. addreceipt sets dt, the timestamp
 * that printAsync splits into date and time, and its Yes button starts printing. The getPrint
 * methods fill seven shared StringBuilder fields; printAsync clears them first, then sends
 * printBuilder0 in large type and the other six joined as the body.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Widget;
using Java.IO;
using Java.Util;
using Mono.Data.Sqlite;
using PALMBINDING;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Loads the header fields for the printouts: name, address and phone from the shared
        /// preferences, PIN, state, state ID and kgst from TABLECOMPANY, and the selected
        /// customer's GSTIN, address, state and phone into bll.
        /// </summary>
        public void getcompanydetails()
        {
            try
            {
                using (SqliteCommand command1 = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    command1.CommandText = "select * from TABLECOMPANY";
                    SqliteDataReader dr = command1.ExecuteReader();
                    // Each row overwrites the fields, so with several rows the last one wins. With
                    // no rows, every field keeps whatever it held before, including the ones taken
                    // from the preferences.
                    while (dr.Read())
                    {
                        companyname = prefsq.GetString("CompanyName", "");
                        Address = prefsq.GetString("Address", "");
                        PIN = dr["PIN"].ToString();
                        companystate = dr["State"].ToString();
                        phone = prefsq.GetString("Phone", "");
                        compaystatecode = dr["StateID"].ToString();
                        kgst = dr["kgst"].ToString();
                    }
                    command1.Dispose();
                    bll.connection.Close();
                }
                using (SqliteCommand command1 = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    command1.CommandText = "select * from customertable where LID=@lid";
                    // bll.mLID selects the customer. When no row matches, the bll customer fields
                    // keep their earlier values.
                    command1.Parameters.Add(new SqliteParameter("@lid", bll.mLID));
                    SqliteDataReader dr = command1.ExecuteReader();
                    while (dr.Read())
                    {
                        bll.mGSTIN = dr["GSTIN"].ToString();
                        bll.mpartyaddress = dr["Address"].ToString();
                        // An empty StateID leaves bll.mstate unchanged. A non-numeric value, or
                        // one above 32767, makes Convert.ToInt16 throw; that row's phone is then
                        // never read, and the error ends in the toast below.
                        if (dr["StateID"].ToString() != "")
                        {
                            bll.mstate = Convert.ToInt16(dr["StateID"].ToString());
                        }
                        bll.mpartyphone = dr["Phone"].ToString();
                    }
                    command1.Dispose();
                    bll.connection.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Errors are only shown, not rethrown, so callers go on with whatever fields were
                // set before the failure.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Saves the receipt form as one TABLERECEIPT row numbered from the voucher's ReceiptNo,
        /// moves the counter, uploads it when online and offers to print it.
        /// </summary>
        public void addreceipt()
        {
            try
            {
                ordernofn();
                // The format puts exactly one space between the date and the time, which
                // printAsync relies on when it splits dt. MMM gives the month abbreviation of the
                // current culture.
                dt = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                string mode = spinnerMOP.SelectedItem.ToString();
                // Closing first means Open always starts from a closed connection, whatever state
                // earlier code left it in.
                bll.connection.Close();
                bll.connection.Open();
                SqliteCommand cmd = new SqliteCommand(bll.connection);
                cmd.CommandText = "Insert into TABLERECEIPT(VchNo,VchDate,CrLID,DrLID,Amount,SalesManID,Narration,VchType,VchTypeID,DrCr,ChequeNo,ChequeDate,BankName,ccid,Transtype) Values (@VchNo,@VchDate,@CrLID,@DrLID,@Amount,@SalesManID,@Narration,@VchType,@VchTypeID,@DrCr,@ChequeNo,@ChequeDate,@BankName,@ccid,@Transtype)";
                cmd.Parameters.AddWithValue("@VchNo", bll.mOrderNo);
                cmd.Parameters.AddWithValue("@VchDate", dt);
                // Only BANK receipts name a credit ledger. Every other mode stores an empty CrLID,
                // cheque number and bank name.
                cmd.Parameters.AddWithValue("@CrLID", mode == "BANK" ? bll.mDrlid : "");
                cmd.Parameters.AddWithValue("@DrLID", bll.mLID.ToString());
                // The amount is stored as the typed text; nothing here checks that it is a number.
                cmd.Parameters.AddWithValue("@Amount", txtReceiptAmount.Text);
                cmd.Parameters.AddWithValue("@SalesManID", bll.mUID.ToString());
                cmd.Parameters.AddWithValue("@Narration", txtNarration.Text);
                cmd.Parameters.AddWithValue("@VchType", bll.mVchType);
                cmd.Parameters.AddWithValue("@VchTypeID", bll.mVchID);
                cmd.Parameters.AddWithValue("@DrCr", "Cr");
                cmd.Parameters.AddWithValue("@ChequeNo", mode == "BANK" ? txtChecqueNo.Text : "");
                // ChequeDate is never empty: a non-bank receipt, or a bank receipt with a blank
                // cheque date, stores dt instead.
                cmd.Parameters.AddWithValue("@ChequeDate", mode == "BANK" && txtChecqueDate.Text != "" ? txtChecqueDate.Text : dt);
                cmd.Parameters.AddWithValue("@BankName", mode == "BANK" ? spinnerBankName.SelectedItem.ToString() : "");
                cmd.Parameters.AddWithValue("@ccid", bll.mPrimaryCCIDS);
                cmd.Parameters.AddWithValue("@Transtype", mode);
                cmd.ExecuteNonQuery();
                // offlineUpdate receives the command after it has run, with all its parameters
                // still set.
                offlineUpdate(cmd);
                bll.connection.Close();
                // A failed upload is swallowed, so the local row stays saved and the print prompt
                // still appears.
                try
                {
                    if (IsConnected)
                    {
                        new sqconnection().syncReceipt(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                    }
                }
                catch (Exception ex)
                {
                }
                // Both buttons finish this activity and start a fresh TabActivity, which clears
                // the form. Yes does not await printAsync, so the restart happens while printing
                // continues in its background task.
                AlertDialog.Builder alertbox = new AlertDialog.Builder(this);
                alertbox.SetTitle("EVSAVEL ERP CONNECT");
                alertbox.SetMessage("Do you want to print?");
                alertbox.SetPositiveButton("Yes", (senderAlert, args) =>
                {
                    printAsync();
                    Finish();
                    StartActivity(new Intent(this, typeof(TabActivity)));
                });
                alertbox.SetNegativeButton("Cancel", (senderAlert, args) =>
                {
                    Toast.MakeText(this, "SAVED", ToastLength.Short).Show();
                    Finish();
                    StartActivity(new Intent(this, typeof(TabActivity)));
                });
                alertbox.Create().Show();
            }
            catch (Exception ex)
            {
                // Closing here covers a failure between the Open and the Close above. The message
                // is shown instead of rethrown.
                bll.connection.Close();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Prints the document just saved or opened with the builder of the scheme chosen in
        /// Settings for its kind, PrintCopies times: Scheme3 on the Palmtec printer, the others on
        /// the bonded Bluetooth printer with printBuilder0 in large type. With no scheme saved it
        /// takes the first of Settings' list, Scheme1(2 Inch), as Settings shows it chosen.
        /// </summary>
        public async Task printAsync()
        {
            try
            {
                // The preference key follows the document kind. ParentID 3 reads
                // PrintSchemeReturn, 14 reads PrintSchemeOrder, 7 (a receipt) reads
                // PrintSchemeReceipt, and any other value reads PrintScheme.
                string key = bll.mParentID == "3" ? "PrintSchemeReturn" : bll.mParentID == "14" ? "PrintSchemeOrder" : bll.mParentID == "7" ? "PrintSchemeReceipt" : "PrintScheme";
                string scheme = prefsq.GetString(key, "");
                string copies = prefsq.GetString("PrintCopies", "");
                // dt must hold a date and a time separated by a space, as addreceipt writes it.
                // Without the second part, when[1] throws and the toast below shows the error.
                string[] when = dt.Split(' ');
                string date = when[0], time = when[1];
                bool receipt = bll.mParentID == "7";
                // The document's own number as shown: an online save leaves bll.mOrderNo at the
                // server's row number (sqconnection.maxorderno), and an opened offline sale shows
                // the number of the tapped row.
                string no = txtOrderNo.Text;
                // The order matters: the first builder is printed in large type, and the other six
                // form the body in this order. Clearing them all stops text from an earlier print
                // being sent again.
                StringBuilder[] builders = { printBuilder0, printBuilder, printBuilder1, printBuilder2, printBuilder3, printBuilder4, printBuilder5 };
                foreach (StringBuilder b in builders)
                    b.Clear();
                // Receipts take the receipt layout of the 2 inch, 3 inch and Palmtec schemes, and
                // other documents take the item layout. The With Rate and ItemSplit schemes have
                // no receipt layout. An unknown scheme returns without printing anything.
                if (scheme == "Scheme1(2 Inch)" || scheme == "")
                {
                    if (receipt) getPrintReceipt2Inch(no, bll.mLname, date);
                    else getPrint2Inch(no, bll.mLname, date, time);
                }
                else if (scheme == "Scheme1(2 Inch With Rate)")
                    getPrint2InchWithRate(no, bll.mLname, date, time);
                else if (scheme == "Scheme2(3 Inch)")
                {
                    if (receipt) getPrintReceipt(no, bll.mLname, date);
                    else getPrintItemVAT(no, bll.mLname, date, time);
                }
                else if (scheme == "Scheme3(Palmtec)")
                {
                    if (receipt) getPrintPalmReceipt(no, bll.mLname, date);
                    else getPrintPalm(no, bll.mLname, date, time);
                }
                else if (scheme == "Scheme4(3 Inch ItemSplit)")
                    getPrintItemVATItemSplit(no, bll.mLname, date, time);
                else
                    return;
                string large = printBuilder0.ToString();
                // The builders leave the header, the title and the tax lines open, so each part
                // after printBuilder0 starts on a line of its own.
                string normal = "";
                // Worked example with parts "A", "B\n" and "C". The first step gives "A". The
                // second gives "A\nB\n", because "A" lacks a line end. The third gives "A\nB\nC",
                // because one is already there.
                for (int p = 1; p < builders.Length; p++)
                    normal += (normal == "" || normal.EndsWith("\n") ? "" : "\n") + builders[p];
                // With no saved value, one copy is printed. Zero or a negative number prints none,
                // and a non-number throws into the toast.
                int count = copies == "" ? 1 : Convert.ToInt16(copies);
                // The blocking printer I/O runs off the UI thread. An exception inside the task
                // comes back at the await and reaches the catch below.
                await Task.Run(() =>
                {
                    for (int c = 0; c < count; c++)
                    {
                        if (scheme == "Scheme3(Palmtec)")
                        {
                            // The Palmtec path gets the heading and the body as one ASCII buffer,
                            // without size commands. Characters outside ASCII are sent as question
                            // marks.
                            byte[] data = Encoding.ASCII.GetBytes(large + normal);
                            // Each copy opens the device, writes, prints and closes it again, in
                            // this order.
                            Palmtecandro.JnidevOpen(0);
                            Palmtecandro.JnidevDataByteWrite(data, data.Length);
                            Palmtecandro.JnidevPrint();
                            Palmtecandro.JnidevClose();
                        }
                        else
                        {
                            string address = string.Empty;
                            // The loop keeps the address of the last bonded device. With none
                            // bonded, the address stays empty and GetRemoteDevice throws for it.
                            foreach (BluetoothDevice dev in BluetoothAdapter.DefaultAdapter.BondedDevices)
                                address = dev.Address;
                            // 00001101-0000-1000-8000-00805F9B34FB is the standard Serial Port
                            // Profile UUID, used here to open an RFCOMM channel to the printer.
                            BluetoothSocket bluetoothSocket = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(address).CreateRfcommSocketToServiceRecord(UUID.FromString("00001101-0000-1000-8000-00805F9B34FB"));
                            bluetoothSocket.Connect();
                            BufferedWriter bufferedWriter = new BufferedWriter(new OutputStreamWriter(bluetoothSocket.OutputStream));
                            // ESC ! 0x20 prints the heading in double width, ESC ! 0 the body.
                            bufferedWriter.Write(0x1B);
                            bufferedWriter.Write(0x21);
                            bufferedWriter.Write(0x20);
                            bufferedWriter.Write(large);
                            // Write(int) sends a single character, so 10 is a line feed that ends
                            // the heading before the size is reset.
                            bufferedWriter.Write(10);
                            bufferedWriter.Write(0x1B);
                            bufferedWriter.Write(0x21);
                            bufferedWriter.Write(0x00);
                            // The body ends with a carriage return and then a line feed, so the
                            // printer prints its last line.
                            bufferedWriter.Write(normal + "\r");
                            bufferedWriter.Write(10);
                            bufferedWriter.Flush();
                            // The writer and the socket are closed after every copy, so each copy
                            // connects anew.
                            bufferedWriter.Close();
                            bluetoothSocket.Close();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
    }
}
