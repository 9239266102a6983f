// The start: plays Android's part by starting the stand-in device on the console with the app's
// MainLauncher activity. Input lines are read from standard input (see README).
using System;
using Android.StandIn;

Device.Run(typeof(ERP_CONNECT.MainActivity), Console.In, Console.Out);
