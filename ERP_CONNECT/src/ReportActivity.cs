/*
 * Shows sales and stock reports in tabs, fills a list from either a server query through bll or
 * the device's SQLite database, and can print the loaded rows to a paired Bluetooth printer or
 * save them as an A4 PDF. Every report load goes through bind, which reads the selected tab's
 * text, refills the shared CartViewModels list, binds it to the ListView and sets the footer
 * total. printItem and export do not reload report rows: they lay out whatever bind last loaded
 * into printBuilder, using getPrintItem for the narrow printer layout and getPdf for the wide page
 * layout. Tab text is the only switch between report kinds, so a renamed tab must be renamed in
 * every comparison.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Threading;
using Android.Preferences;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.IO;
using Android.Views.InputMethods;
using Java.IO;
using Mono.Data.Sqlite;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Bluetooth;
using Java.Util;
using System.Text;
using Android.Net;
using Permission = Android.Content.PM.Permission;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Debug = System.Diagnostics.Debug;
using Android.Icu.Util;
using System.Collections.Generic;

namespace ERP_CONNECT
{
    /// <summary>
    /// Activity for one report screen; its state is the selected tab, the two date fields and the
    /// row list, and all of these are read again on each bind.
    /// </summary>
    [Activity(Label = "ReportActivity")]
    public class ReportActivity : Activity
    {
        SqlConnection obj = new SqlConnection();
        /// <summary>
        /// Server access object; its view methods take the cloud name, company code and both date
        /// strings and return a SqlDataReader that bind reads and then closes.
        /// </summary>
        bll obj1 = new bll();
        TabLayout idtab;
        TextView txtcolumnheader1, txtcolumnheader2, txtcolumnheader3, txtcolumnheader4, txttotal, txtParticulars;
        LinearLayout idlinheading, idlinheading1, idlindate;
        EditText txtFromDate, txtToDate;
        /// <summary>
        /// Running sums filled while bind reads rows; all four are reset to zero at the start of
        /// every bind, so totals never carry over from one tab to the next.
        /// </summary>
        decimal cashsales, receipt, cashreturn, total;
        ImageButton imgrefresh;
        Button btnPrint;
        ListView ls;
        /// <summary>
        /// Rows of the current report. bind clears and refills it, the list adapter displays it,
        /// and getPrintItem and getPdf read it, so printing and export reflect the last bind, not
        /// date fields changed since. The print code puts id in the name column, Name in the
        /// quantity column and itemid in the amount column.
        /// </summary>
        List<CartViewModel> CartViewModels = new List<CartViewModel>();
       /// <summary>
       /// Text sent to the printer or written into the PDF; printItem and export each clear it
       /// before building, and the layout methods only append to it.
       /// </summary>
       public StringBuilder printBuilder = new StringBuilder();
        /// <summary>
        /// Default shared preferences, source of the company name, address and phone used in the
        /// printed header.
        /// </summary>
        ISharedPreferences prefsq = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        /// <summary>
        /// Created at the start of each bind and dismissed at its end; Idtab_TabSelected also
        /// dismisses it when bind throws, so a failed load does not leave the spinner on screen.
        /// </summary>
        ProgressDialog progressDialog;
        /// <summary>
        /// Header values filled by getcompanydetails and read when printing; they keep their
        /// previous values, null at first, when the company table returns no row.
        /// </summary>
        string companyname, Address, PIN, companystate, phone, compaystatecode, kgst;

        /// <summary>
        /// Wires up the views, builds the tab set and loads the first report. With a network, five
        /// tabs are added and "Item Summary" is selected first; without one only the two device
        /// tabs exist, so the server-backed branches of bind are reachable only when a connection
        /// was present when the screen was created.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Report);
            idtab = FindViewById<TabLayout>(Resource.Id.idtab);
            txtcolumnheader1 = FindViewById<TextView>(Resource.Id.txtcolumnheader1);
            txtcolumnheader2 = FindViewById<TextView>(Resource.Id.txtcolumnheader2);
            txtcolumnheader3 = FindViewById<TextView>(Resource.Id.txtcolumnheader3);
            txttotal = FindViewById<TextView>(Resource.Id.txttotal);
            txtParticulars = FindViewById<TextView>(Resource.Id.txtParticulars);
            idlinheading = FindViewById<LinearLayout>(Resource.Id.idlinheading);
            idlinheading1 = FindViewById<LinearLayout>(Resource.Id.idlinheading1);
            idlindate = FindViewById<LinearLayout>(Resource.Id.idlindate);
            txtFromDate = FindViewById<EditText>(Resource.Id.txtFromDate);
            txtToDate = FindViewById<EditText>(Resource.Id.txtToDate);
            ls = FindViewById<ListView>(Resource.Id.ls);
            imgrefresh = FindViewById<ImageButton>(Resource.Id.imgrefresh);
            btnPrint = FindViewById<Button>(Resource.Id.btnPrint);
            var fab = FindViewById<FloatingActionButton>(Resource.Id.fab);
            fab.Click += Fab_Click;
            if (IsConnected)
            {
                idtab.AddTab(idtab.NewTab().SetText("Item Summary"));
                idtab.AddTab(idtab.NewTab().SetText("Category Summary"));
                idtab.AddTab(idtab.NewTab().SetText("Sales Day Book"));
                idtab.AddTab(idtab.NewTab().SetText("Closing Report"));
                idtab.AddTab(idtab.NewTab().SetText("Stock On Device"));
            }
            else
            {
                idtab.AddTab(idtab.NewTab().SetText("Stock On Device"));
                idtab.AddTab(idtab.NewTab().SetText("Summary On Device"));
            }
            // From date defaults to yesterday and To date to today, both in the dd-MMM-yyyy text
            // that bind passes to the server queries unchanged.
            txtFromDate.Text = DateTime.Now.AddDays(-1).ToString("dd-MMM-yyyy");
            txtToDate.Text = DateTime.Now.ToString("dd-MMM-yyyy");
            txtFromDate.Click += delegate
            {
                DateTime day = DateTime.Today;
                // DatePickerDialog takes a zero-based month, hence Month - 1 here; the chosen date
                // is written back by OnDateSet.
                DatePickerDialog datePicker = new DatePickerDialog(this, OnDateSet, day.Year, day.Month - 1, day.Day);
                datePicker.DatePicker.MinDate = day.Millisecond;
                datePicker.Show();
            };
            txtToDate.Click += delegate
            {
                DateTime day = DateTime.Today;
                // Same setup for the end date; the choice lands in OnToDateSet.
                DatePickerDialog datePicker = new DatePickerDialog(this, OnToDateSet, day.Year, day.Month - 1, day.Day);
                datePicker.DatePicker.MinDate = day.Millisecond;
                datePicker.Show();
            };

            // Loads the report for the tab at position zero before the handler is attached;
            // TabSelected fires only when the tab changes, so reloading the same tab with new
            // dates goes through the refresh button.
            bind();
            idtab.TabSelected += Idtab_TabSelected;
            imgrefresh.Click += Imgrefresh_Click;
            btnPrint.Click += BtnPrint_Click;

            // Keeps the soft keyboard hidden when the screen opens, even though the date fields
            // are EditTexts.
            Window.SetSoftInputMode(SoftInput.StateHidden);
        }
        /// <summary>
        /// The floating button exports the PDF; the sender view is passed on because export anchors
        /// its Snackbar to it.
        /// </summary>
        private void Fab_Click(object sender, System.EventArgs e)
        {
            export(sender);
        }
        private void BtnPrint_Click(object sender, EventArgs e)
        {
            printItem();
        }

        /// <summary>
        /// Builds the receipt text and sends it over a Bluetooth RFCOMM socket. Order matters: the
        /// builder is cleared, company header values are loaded, getPrintItem lays out the rows for
        /// the selected tab, and only then the socket is opened and written. Any exception,
        /// including a failed connection, is caught and discarded, so a failed print shows the user
        /// nothing.
        /// </summary>
        public void printItem()
        {
            try
            {
                printBuilder.Clear();
                getcompanydetails();
                getPrintItem();
                BluetoothAdapter bluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
                ICollection<BluetoothDevice> devices = bluetoothAdapter.BondedDevices;

                var result = new List<string>();
                string address = string.Empty;
                // Walks every bonded device and keeps the address of the last one enumerated; with
                // several paired devices that is the one printed to. With none, address stays
                // empty, GetRemoteDevice throws and the catch ends the print.
                if (devices.Count > 0)
                {
                    foreach (BluetoothDevice dev in devices)
                    {
                        result.Add(dev.Name + "\n" + dev.Address);
                        address = dev.Address;

                    }
                }

                var bondedDevices = BluetoothAdapter.DefaultAdapter.BondedDevices;
                BluetoothSocket bluetoothSocket = null;
                BufferedReader bufferedReader = null;
                BufferedWriter bufferedWriter = null;
                var device = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(address);
                // Standard Bluetooth serial port profile UUID; the paired device must offer this
                // service for the socket to connect.
                UUID SERIAL_UUID = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

                bluetoothSocket = device.CreateRfcommSocketToServiceRecord(SERIAL_UUID);
                // Connect blocks until the link is up or fails, on the calling thread, which is
                // the UI thread when reached from the print button.
                bluetoothSocket.Connect();
                bufferedReader = new BufferedReader(new InputStreamReader(bluetoothSocket.InputStream));
                bufferedWriter = new BufferedWriter(new OutputStreamWriter(bluetoothSocket.OutputStream));
                // ESC ! n selects the print mode. 0x20 turns on double width for the company name,
                // and ESC ! 0 below restores normal mode for the body. Writer.Write(int)
                // sends a single character, so each of these calls emits one byte.
                bufferedWriter.Write(0x1B);
                bufferedWriter.Write(0x21);
                bufferedWriter.Write(0x20);
                bufferedWriter.Write(8);
                bufferedWriter.Write(companyname);
                // Line feed that ends the double-width company line before normal mode is selected
                // again.
                bufferedWriter.Write(10);
                bufferedWriter.Write(0x1B);
                bufferedWriter.Write(0x21);
                bufferedWriter.Write(0x00);
                // Body text from getPrintItem, ended by a carriage return and the line feed that
                // follows.
                bufferedWriter.Write(printBuilder.ToString() + "\r");
                bufferedWriter.Write(10);
                // The text reaches the socket at Flush after this five-second sleep, unless it
                // already exceeded the writer's buffer; the streams and socket are closed right
                // after.
                Thread.Sleep(5000);
                bufferedWriter.Flush();
                var ready = bufferedReader.Ready();
                bufferedReader.Skip(0);
                bufferedReader.Close();
                bluetoothSocket.Close();
                bufferedWriter.Close();
            }
            catch (System.Exception e)
            {
                string msg = e.Message;
            }
        }
        /// <summary>
        /// Runs two queries on the shared bll.connection, each opened and closed inside its own
        /// using block. The first reads TABLECOMPANY: name, address and phone come from preferences
        /// while PIN, state, state id and kgst come from the row, and with several rows the last
        /// one wins. The second loads the party whose LID equals bll.mLID into static bll fields.
        /// Any error shows a toast and leaves later fields unset.
        /// </summary>
        public void getcompanydetails()
        {
            try
            {
                using (SqliteCommand command1 = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    command1.CommandText = "select * from TABLECOMPANY";
                    Mono.Data.Sqlite.SqliteDataReader dr = command1.ExecuteReader();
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
                    command1.Parameters.Add(new SqliteParameter("@lid", bll.mLID));
                    Mono.Data.Sqlite.SqliteDataReader dr = command1.ExecuteReader();
                    while (dr.Read())
                    {
                        bll.mGSTIN = dr["GSTIN"].ToString();
                        bll.mpartyaddress = dr["Address"].ToString();
                        // An empty StateID leaves bll.mstate unchanged; a non-numeric or
                        // out-of-range value makes Convert.ToInt16 throw, which ends in the toast.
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
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Appends the wide PDF layout of CartViewModels to printBuilder and returns the same list.
        /// Columns depend on the selected tab: most tabs get No, ItemName, Qty and Amount; Stock On
        /// Device drops Amount; Summary On Device uses Particulars and Amount only. The caller must
        /// clear printBuilder first.
        /// </summary>
        List<CartViewModel> getPdf()
        {
            try
            {
                decimal totalQty = 0;
                decimal totalAmount = 0;
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                printBuilder.Append("_____________________________________________________________________________");
                printBuilder.Append("\n");
                if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                {
                    printBuilder.Append("No");
                    printBuilder.Append(" ");
                    printBuilder.Append(" ");
                    printBuilder.Append("ItemName");

                    // Fixed 70-space gap in the header so Qty sits over the padded name column
                    // below.
                    for (int k = 0; k < 70; k++)
                    {
                        printBuilder.Append(" ");
                    }
                    printBuilder.Append("Qty");
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Stock On Device")
                    {
                        printBuilder.Append(" ");
                        printBuilder.Append(" ");
                        printBuilder.Append(" ");
                        printBuilder.Append(" ");
                        printBuilder.Append("Amount");
                    }
                }
                else
                {
                    printBuilder.Append(" ");
                    printBuilder.Append("Particulars");
                    for (int k = 0; k < 30; k++)
                    {
                        printBuilder.Append(" ");
                    }
                    printBuilder.Append("Amount");
                }
                printBuilder.Append("\n");
                printBuilder.Append("_____________________________________________________________________________");
                // Each row for tabs other than Summary On Device starts with an extra blank line
                // and a 1-based row number.
                for (int k = 0; k < CartViewModels.Count; k++)
                {
                    printBuilder.Append("\n");

                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                    {
                        printBuilder.Append("\n");
                        printBuilder.Append(k + 1);
                        printBuilder.Append(" ");
                        printBuilder.Append(" ");
                    }
                    string name = CartViewModels[k].id.ToString();
                    printBuilder.Append(name);

                    int nameLength = name.Length;
                    // Names are padded to 70 characters: a 12-character name gets 58 spaces; a
                    // name of 70 or more gets none and pushes the next columns to the right.
                    for (int padding = 70 - nameLength, spaces = 0; spaces < padding; spaces++)
                    {
                        printBuilder.Append(" ");
                    }
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                    {

                        printBuilder.Append(CartViewModels[k].Name.ToString());
                        int qtyLength = CartViewModels[k].Name.ToString().Length;
                        // Quantity padded to 7 characters before the amount: "12" is followed by 5
                        // spaces, and values of 7 or more characters get none.
                        for (int padding = 7 - qtyLength, spaces = 0; spaces < padding; spaces++)
                        {
                            printBuilder.Append(" ");
                        }
                        if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Stock On Device")
                        {
                            printBuilder.Append(CartViewModels[k].itemid.ToString());
                        }
                    }
                    else
                        printBuilder.Append(CartViewModels[k].itemid.ToString());
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Stock On Device")
                    {
                        if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                        {
                            // Only totalQty is printed, as TotalQty. For the item and category tabs it
                            // sums the Name column, which holds the quantity. A non-numeric value
                            // throws, and the catch shows a toast with the text built so far.
                            totalQty += System.Convert.ToDecimal(CartViewModels[k].Name.ToString());
                        }
                        else
                        {
                            // For Summary On Device both sums take the amount column, so the
                            // printed TotalQty is the sum of every listed particular, credit and
                            // return rows included.
                            totalQty += Convert.ToDecimal(CartViewModels[k].itemid.ToString());
                            totalAmount += Convert.ToDecimal(CartViewModels[k].itemid.ToString());
                        }
                    }
                    else
                        totalQty += System.Convert.ToDecimal(CartViewModels[k].Name.ToString());
                }
                printBuilder.Append("\n");
                printBuilder.Append("_____________________________________________________________________________");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                // Total line indented by fourteen spaces.
                printBuilder.Append("TotalQty :  " + totalQty.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("=============================================================================");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                for (int z = 0; z < 11; z++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("***!Thank You!***");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
            }
            catch (System.Exception e)
            {
                string msg = e.Message;
                Toast.MakeText(this, msg, ToastLength.Long).Show();
            }
            // Returns the list even after an error; printBuilder then holds only the text appended
            // before the failure.
            return CartViewModels;
        }
        /// <summary>
        /// Appends the narrow printer layout to printBuilder: an address, state and phone header, a
        /// column heading, one entry per row and a total. Names longer than the column width b are
        /// split into b-character pieces on separate lines. The total sums quantities, or amounts
        /// on Summary On Device. Company values must be loaded by getcompanydetails first, or the
        /// header lines stay blank.
        /// </summary>
        List<CartViewModel> getPrintItem()
        {
            try
            {
                decimal totalQty = 0;
                for (int z = 0; z < 9; z++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(Address);
                printBuilder.Append("\n");
                for (int z = 0; z < 11; z++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(companystate);
                printBuilder.Append("\n");
                for (int z = 0; z < 3; z++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append(phone);
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                printBuilder.Append("_______________________________________________");
                printBuilder.Append("\n");
                // Item tabs print No, ItemName and Qty only; Summary On Device prints Particulars
                // and Amount.
                if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                {
                    printBuilder.Append("No");
                    printBuilder.Append(" ");
                    printBuilder.Append("ItemName");
                    for (int k = 0; k < 21; k++)
                    {
                        printBuilder.Append(" ");
                    }
                    printBuilder.Append("Qty");
                    printBuilder.Append(" ");
                    printBuilder.Append(" ");
                }
                else
                {
                    printBuilder.Append(" ");
                    printBuilder.Append("Particulars");
                    for (int k = 0; k < 18; k++)
                    {
                        printBuilder.Append(" ");
                    }
                    printBuilder.Append("Amount");
                }

                printBuilder.Append("\n");
                printBuilder.Append("_______________________________________________");
                for (int k = 0; k < CartViewModels.Count; k++)
                {
                    printBuilder.Append("\n");
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                    {
                        printBuilder.Append("\n");
                        printBuilder.Append(k + 1);
                        printBuilder.Append(" ");
                    }
                    string name = CartViewModels[k].id.ToString();
                    int a = name.Length, count = 0;
                    int b;
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                    {
                        // b is the name column width: 23 where a row number comes first, 26 for
                        // Summary On Device, which has no row number.
                        b = 23;
                    }
                    else
                    {
                        b = 26;
                    }
                    int chunkCount = 0;
                    // For a 50-character name with b 23: the first pass takes characters 0 to 22
                    // and sets row to 23; the loop makes it 24, the second pass finds 50 - 46
                    // below 23, so count becomes 27, is capped to 23, row steps back to 23 and
                    // characters 23 to 45 are taken; the third pass takes the last 4 from 46 and
                    // stops because 69 reaches 50.
                    if (a > b)
                    {
                        List<string> results = new List<string>();
                        for (var row = 0; row <= a; row++)
                        {
                            chunkCount += 1;
                            count = b * chunkCount;
                            if (a - count < b && row != 0)
                            {
                                count = a - (b * (chunkCount - 1));
                                if (count > b && count != b)
                                {
                                    count = b;
                                }
                                row--;
                            }
                            else
                            {
                                count = b;
                            }
                            results.Add(name.Substring(row, count));
                            row = b * chunkCount;
                            if ((b * chunkCount) >= a)
                            {
                                break;
                            }
                        }
                        // Pieces after the first go on new lines indented by two more spaces so
                        // they stay under the name column; the last piece leaves the line open for
                        // the quantity.
                        int xcnt = 1;
                        for (var row = 0; row < results.Count; row++)
                        {
                            printBuilder.Append(" ");
                            printBuilder.Append(results[row].ToString());
                            if (xcnt < results.Count)
                            {
                                printBuilder.Append("\n");
                                printBuilder.Append(" ");
                                printBuilder.Append(" ");
                            }
                            xcnt++;
                        }
                    }
                    else
                    {
                        printBuilder.Append(" ");
                        printBuilder.Append(CartViewModels[k].id.ToString());
                        // For an unsplit name, count is the free width left in the name column.
                        count = b - a;
                    }
                    // Padding after the name: for a split name count is the last piece's length,
                    // so a 30-character name split into 23 and 7 gets 23 - 4 = 19 spaces; an
                    // unsplit 10-character name gets (23 - 10) + 3 = 16.
                    if (a > b)
                    {
                        for (int z = 0; z < b - (count - 3); z++)
                        {
                            printBuilder.Append(" ");
                        }
                    }
                    else
                    {
                        for (int z = 0; z < count + 3; z++)
                        {
                            printBuilder.Append(" ");
                        }
                    }
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                    {
                        // Item tabs pad by 10 minus the length of the amount text and then print
                        // only the quantity; the amount itself is not printed in this layout.
                        int itemidLength = CartViewModels[k].itemid.ToString().Length;
                        for (int padding = 10 - itemidLength, spaces = 0; spaces < padding; spaces++)
                        {
                            printBuilder.Append(" ");
                        }
                        printBuilder.Append(CartViewModels[k].Name.ToString());
                    }
                    else
                        printBuilder.Append(CartViewModels[k].itemid.ToString());
                    // Totals use the quantity column on item tabs and the amount column on Summary
                    // On Device, so the same "Total" label means either.
                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
                    {
                        totalQty += System.Convert.ToDecimal(CartViewModels[k].Name.ToString());
                    }
                    else
                    {
                        totalQty += Convert.ToDecimal(CartViewModels[k].itemid.ToString());
                    }
                }
                printBuilder.Append("\n");
                printBuilder.Append("_______________________________________________");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append(" ");
                printBuilder.Append("Total :  " + totalQty.ToString());
                printBuilder.Append("\n");
                printBuilder.Append("===============================================");
                printBuilder.Append("\n");
                printBuilder.Append(" ");
                for (int z = 0; z < 11; z++)
                {
                    printBuilder.Append(" ");
                }
                printBuilder.Append("***!Thank You!***");
                printBuilder.Append(" ");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
                printBuilder.Append("\n");
            }
            catch (System.Exception e)
            {
                string msg = e.Message;
                Toast.MakeText(this, msg, ToastLength.Long).Show();
            }
            return CartViewModels;
        }

        /// <summary>
        /// Reruns bind for the current tab, which is how changed dates take effect without
        /// switching tabs.
        /// </summary>
        private void Imgrefresh_Click(object sender, EventArgs e)
        {

            bind();
        }

        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            txtFromDate.Text = e.Date.ToString("dd-MMM-yyyy");
        }
        private void OnToDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            txtToDate.Text = e.Date.ToString("dd-MMM-yyyy");
        }

        /// <summary>
        /// Device tabs hide the date fields and show the print button; server tabs need a date
        /// range and hide printing. The report is then reloaded for the new tab. If bind throws,
        /// the catch closes the spinner that bind opened.
        /// </summary>
        private void Idtab_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {

            try
            {
                if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Summary On Device")
                {
                    idlindate.Visibility = ViewStates.Gone;
                    btnPrint.Visibility = ViewStates.Visible;
                }
                else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Stock On Device")
                {
                    idlindate.Visibility = ViewStates.Gone;
                    btnPrint.Visibility = ViewStates.Visible;
                }
                else
                {
                    idlindate.Visibility = ViewStates.Visible;
                    btnPrint.Visibility = ViewStates.Gone;
                }
                bind();
            }
            catch (System.Exception)
            {
                progressDialog.Dismiss();
            }

        }

        /// <summary>
        /// Leaves by finishing this activity and starting a new headingactivity instead of
        /// returning to an earlier one.
        /// </summary>
        public override void OnBackPressed()
        {

            var intent = new Intent(this, typeof(headingactivity));
            this.Finish();
            this.StartActivity(intent);

        }
        /// <summary>
        /// Writes the report to Report.pdf in a pdf folder at the external storage root, deleting
        /// any earlier file so only the latest export exists. The text from getPdf goes into one
        /// Paragraph on an A4 page with 25-point side and 30-point top and bottom margins. Any
        /// failure is caught without a message.
        /// </summary>
        public void export(object sender)
        {
            try
            {
                // Runtime permission checks are skipped on KitKat, Lollipop and Lollipop MR1.
                // RequestPermissions returns without waiting for the user's answer, so the file is
                // written in the same call either way.
                if (Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
                {
                    if (this.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                    {
                        Android.Support.V4.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.WriteExternalStorage }, 1);
                    }
                    if (this.CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                    {
                        Android.Support.V4.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadExternalStorage }, 1);
                    }
                }
                // The sender must be a View, since it anchors the Snackbar shown on success.
                View view = (View)sender;
                Java.IO.File folder = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "pdf");
                string folderPath = folder.ToString();
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                string pdfFilePath = System.IO.Path.Combine(folderPath, "Report.pdf");
                if (System.IO.File.Exists(pdfFilePath))
                {
                    System.IO.File.Delete(pdfFilePath);
                }
                FileStream fs = new FileStream(pdfFilePath, FileMode.Create);
                iTextSharp.text.Document document = new iTextSharp.text.Document(PageSize.A4, 25, 25, 30, 30);
                PdfWriter writer = PdfWriter.GetInstance(document, fs);
                document.Open();
                // Clearing first keeps an earlier print or export out of this PDF.
                printBuilder.Clear();
                getPdf();
                document.Add(new Paragraph(printBuilder.ToString()));
                // Document.Close writes the finished PDF; the writer and file stream are closed
                // after it.
                document.Close();
                writer.Close();
                fs.Close();
                Snackbar.Make(view, "Report Saved In Download Folder", Snackbar.LengthLong)
           .SetAction("Action", (View.IOnClickListener)null).Show();
            }
            catch (System.Exception ex)
            {
                string m = ex.Message;
            }
        }

        /// <summary>
        /// Loads the report for the selected tab. Server tabs get a SqlDataReader from bll; the two
        /// device tabs read SQLite directly. Server rows are then read in one shared loop, the list
        /// is rebound, and the footer shows a total whose meaning depends on the tab. The progress
        /// dialog opened here is dismissed only at the end, so an exception leaves it to the
        /// caller's catch.
        /// </summary>
        public void bind()
        {
            total = 0; cashsales = 0; cashreturn = 0; receipt = 0;
            idlinheading1.Visibility = ViewStates.Gone;

            progressDialog = ProgressDialog.Show(this, "", "Please wait while updating...", true);
            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            progressDialog.Indeterminate = true;
            SqlDataReader dr = null;

            // Server tabs set dr only when connected; the shared reading loop below relies on it
            // being set.
            if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Closing Report")
            {
                if (IsConnected == true)
                {
                    dr = obj1.viewclosingreport(bll.mCloudName, bll.mCompanyCode, txtFromDate.Text, txtToDate.Text);
                }

            }
            else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Item Summary")
            {
                if (IsConnected == true)
                {
                    dr = obj1.viewItemSummary(bll.mCloudName, bll.mCompanyCode, txtFromDate.Text, txtToDate.Text);
                    txtcolumnheader1.Text = "ITEM";
                    txtcolumnheader2.Text = "QTY";
                    txtcolumnheader3.Text = "AMOUNT";
                    txtcolumnheader3.Visibility = ViewStates.Visible;
                }

            }
            else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Stock On Device")
            {


                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    CartViewModels.Clear();
                    bll.connection.Open();
                    // Items with quantity on hand above zero for bll.selectedccid, ordered by
                    // name; the third model value is the fixed text "qoh".
                    cmd.CommandText = "select ItemName,srate as value,qoh from itemtable where qoh>0  and ccid=@ccid ORDER BY iTEMnAME";
                    cmd.Parameters.Add(new SqliteParameter("@ccid", bll.selectedccid));
                    Mono.Data.Sqlite.SqliteDataReader deviceReader = cmd.ExecuteReader();
                    while (deviceReader.Read())
                    {
                        idlinheading.Visibility = ViewStates.Visible;
                        decimal amount = Convert.ToDecimal(deviceReader["qoh"].ToString());
                        // Math.Round on a decimal needs bll.decimalpoint between 0 and 28, or it
                        // throws.
                        amount = Math.Round(amount, bll.decimalpoint);
                        CartViewModels.Add(new CartViewModel(deviceReader["ItemName"].ToString(), deviceReader["qoh"].ToString(), "qoh", " ", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                        // total sums the unrounded quantities and is rounded once when the footer
                        // is set.
                        total += System.Convert.ToDecimal(deviceReader["qoh"].ToString());
                       

                    }
                    txtcolumnheader1.Text = "ITEM";
                    txtcolumnheader2.Text = "QTY";
                    txtcolumnheader2.Visibility = ViewStates.Visible;
                    txtcolumnheader3.Visibility = ViewStates.Gone;
                    cmd.Dispose();
                    bll.connection.Close();

                }
            }
            else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Summary On Device")
            {

                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    CartViewModels.Clear();
                    bll.connection.Open();
                    // Six single-row sums joined by UNION: cash and credit sales, cash and credit
                    // returns, cash and bank receipts, each filtered by voucher type ids from bll
                    // placed into the SQL text. A sum over no rows is NULL, read as an empty
                    // string, so that row shows 0.
                    cmd.CommandText = "SELECT        'CashSales' as Particulars,  SUM(BillAmt) AS Expr1 FROM TABLESALES WHERE MOP = 'CASH' and VchType=" + bll.mSalesVchTypeIDs + " UNION SELECT  'CreditSales' as Particulars,  SUM(BillAmt) AS Expr1 FROM         TABLESALES AS tblAndroidSales_1 WHERE     (MOP <> 'CASH') and VchType=" + bll.mSalesVchTypeIDs + " UNION SELECT   'CashReturn' as Particulars, SUM(BillAmt) AS Expr1 FROM         TABLESALES AS tblAndroidSales_2 WHERE     (MOP = 'CASH') and VchType=" + bll.mSalesReturnVchtypeIDs + " UNION SELECT   'CreditReturn' as Particulars,   SUM(BillAmt) AS Expr1 FROM         TABLESALES AS tblAndroidSales_1 WHERE     (MOP <> 'CASH')  and VchType=" + bll.mSalesReturnVchtypeIDs + " UNION SELECT   'Cashreceipt' as Particulars,  SUM(Amount) AS Expr1 FROM         TABLERECEIPT WHERE     (transType = 'CASH') and VchTypeID=" + bll.mAccountsVchtypeIDs + " UNION SELECT   'BankReceipt' as Particulars , SUM(Amount) FROM         TABLERECEIPT WHERE     (transType <> 'CASH') and VchTypeID=" + bll.mAccountsVchtypeIDs;
                    Mono.Data.Sqlite.SqliteDataReader deviceReader = cmd.ExecuteReader();
                    while (deviceReader.Read())
                    {
                        idlinheading.Visibility = ViewStates.Visible;
                        decimal amount = 0;
                        if (deviceReader["Expr1"].ToString() != "")
                        {
                            amount = Convert.ToDecimal(deviceReader["Expr1"].ToString());
                        }
                        amount = Math.Round(amount, bll.decimalpoint);
                        CartViewModels.Add(new CartViewModel(deviceReader["Particulars"].ToString(), "", amount.ToString(), "C", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                        ls.DividerHeight = 0;
                        // Only CashSales, Cashreceipt and CashReturn feed the cash total; credit
                        // and bank rows are listed but not counted.
                        if (deviceReader["Particulars"].ToString() == "CashSales")
                        {
                            cashsales += amount;

                        }
                        else if (deviceReader["Particulars"].ToString() == "Cashreceipt")
                        {
                            receipt += amount;
                        }
                        else if (deviceReader["Particulars"].ToString() == "CashReturn")
                        {
                            cashreturn += amount;
                        }
                    }
                    txtcolumnheader1.Text = "PARTICULARS";
                    txtcolumnheader2.Visibility = ViewStates.Gone;
                    txtcolumnheader3.Text = "AMOUNT";
                    txtcolumnheader3.Visibility = ViewStates.Visible;
                    cmd.Dispose();
                    bll.connection.Close();

                }
            }
            else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Category Summary")
            {
                if (IsConnected == true)
                {
                    dr = obj1.viewCategorySummary(bll.mCloudName, bll.mCompanyCode, txtFromDate.Text, txtToDate.Text);
                    txtcolumnheader1.Text = "CATEGORY";
                    txtcolumnheader2.Text = "QTY";
                    txtcolumnheader3.Text = "AMOUNT";
                    txtcolumnheader3.Visibility = ViewStates.Visible;
                }
            }
            else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Sales Day Book")
            {
                if (IsConnected == true)
                {
                    dr = obj1.viewSalesDayBook(bll.mCloudName, bll.mCompanyCode, txtFromDate.Text, txtToDate.Text);
                    idlinheading.Visibility = ViewStates.Gone;
                    idlinheading1.Visibility = ViewStates.Visible;
                }


            }

            // The server reader is read only for the four server tabs; each builds its models with
            // different columns.
            if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Stock On Device" & idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() != "Summary On Device")
            {
                CartViewModels.Clear();
                while (dr.Read())
                {

                    if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Closing Report")
                    {
                        // Closing rows carry Particulars and Expr1; CashSales, CashResBill and
                        // CashPOS all count as cash sales.
                        CartViewModels.Add(new CartViewModel(dr["Particulars"].ToString(), dr["Expr1"].ToString(), "", "CL", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                        ls.DividerHeight = 0;
                        decimal amount = Convert.ToDecimal(dr["Expr1"].ToString());
                        if (dr["Particulars"].ToString() == "CashSales" || dr["Particulars"].ToString() == "CashResBill" || dr["Particulars"].ToString() == "CashPOS")
                        {
                            cashsales += amount;

                        }
                        else if (dr["Particulars"].ToString() == "Cashreceipt")
                        {
                            receipt += amount;
                        }
                        else if (dr["Particulars"].ToString() == "CashReturn")
                        {
                            cashreturn += amount;
                        }
                    }
                    else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Sales Day Book")
                    {
                        // Sales Day Book rows hold invoice number, cash discount, round-off and
                        // the rounded bill amount; the total sums the unrounded BillAmt values.
                        decimal billAmt = System.Convert.ToDecimal(dr["BillAmt"].ToString());
                        billAmt = Math.Round(billAmt, bll.decimalpoint);
                        CartViewModels.Add(new CartViewModel(dr["InvNo"].ToString(), dr["CashDiscount"].ToString(), dr["RoundOff"].ToString(), "SD", billAmt.ToString(), "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                        total += System.Convert.ToDecimal(dr["BillAmt"].ToString());

                    }
                    else
                    {
                        // Item Summary and Category Summary share the Name, Qty and Amount
                        // columns, and total sums the amounts.
                        idlinheading.Visibility = ViewStates.Visible;
                        decimal amount = System.Convert.ToDecimal(dr["Amount"].ToString());
                        amount = Math.Round(amount, bll.decimalpoint);
                        CartViewModels.Add(new CartViewModel(dr["Name"].ToString(), dr["Qty"].ToString(), amount.ToString(), "C", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                        total += System.Convert.ToDecimal(dr["Amount"].ToString());

                    }
                }
                // Reader closed once every row has been read.
                dr.Close();
            }
            // A new adapter is bound on every load, so the list always shows the freshly filled
            // rows.
            ls.Adapter = new CartViewModelAdapter(this, Resource.Layout.ReportListRowADS, CartViewModels);
            LinearLayout linClosing = FindViewById<LinearLayout>(Resource.Id.linClosing);
            TextView txtnote = FindViewById<TextView>(Resource.Id.txtnote);
            if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Closing Report" | idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Summary On Device")
            {
                // Cash total for the two summary tabs: with CashSales 1000, Cashreceipt 200 and
                // CashReturn 50, total is 1000 + 200 - 50 = 1150, rounded to bll.decimalpoint
                // places.
                total = cashsales + receipt - cashreturn;
                total = Math.Round(total, bll.decimalpoint);
                txttotal.Text = total.ToString();
                txtParticulars.Text = "Total Cash  : ";
                linClosing.Visibility = ViewStates.Visible;
                txtnote.Text = "(The value is from this device only)";

            }
            else if (idtab.GetTabAt(idtab.SelectedTabPosition).Text.ToString() == "Stock On Device")
            {
                // Stock On Device shows the summed quantity on hand.
                total = Math.Round(total, bll.decimalpoint);
                txttotal.Text = total.ToString();
                txtParticulars.Text = "Total Qty  : ";

            }
            else
            {
                // Other tabs show the summed amount or bill amount.
                total = Math.Round(total, bll.decimalpoint);
                txttotal.Text = total.ToString();
                txtParticulars.Text = "Total Value  : ";
            }
            progressDialog.Dismiss();
        }
        /// <summary>
        /// True only when an active network reports itself connected; no active network or any
        /// exception gives false. It is checked once when the tabs are built and again in bind
        /// before each server query.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    ConnectivityManager cm = (ConnectivityManager)GetSystemService(ConnectivityService);

                    NetworkInfo networkInfo = cm.ActiveNetworkInfo;
                    return networkInfo != null && networkInfo.IsConnected;
                }
                catch (System.Exception)
                { return false; }

            }
        }
    }
}
