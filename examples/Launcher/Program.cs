// The Android launcher's part, on the stand-in device: starts the stand-in server on 127.0.0.1 (the
// port from the first argument, 5080 when none), points root.URl at it, starts the activity whose
// [Activity] says MainLauncher = true, runs the UI queue and prints the screen.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using StandIn;

var port = args.Length > 0 ? args[0] : "5080";
var server = Backend.StudioServer.Start("--urls", "http://127.0.0.1:" + port);
Fentevex.root.URl = server.Url + "/";
var launcher = typeof(Fentevex.root).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Device.Reset();
Device.Start(launcher);
Console.Write(Device.Screen());
