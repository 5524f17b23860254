// The stand-in device's console: starts the app's launcher activity on a phone (or with --tablet a
// tablet) and runs one command a line: tap ID, type ID TEXT, key ID enter|volume_up|volume_down,
// swipe ID left|right, ok, cancel, back, screen. End of input closes the app.
using System;
using System.Linq;

int data = Array.IndexOf(args, "--data");
var device = new StandIn.Device(typeof(LogoQuiz3DAndroid.Activity1).Assembly, data >= 0 ? args[data + 1] : "device-data", args.Contains("--tablet"));
Console.Write(device.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Console.Write(device.Run(line));
}

device.Close();
Console.Write(device.Screen());
