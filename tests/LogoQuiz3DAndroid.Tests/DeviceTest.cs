using System.Xml.Linq;
using LogoQuiz3DAndroid;
using StandIn;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LogoQuiz3DAndroid.Tests;

// Plays the app on the stand-in device as a player does; each test has its own data folder.
public abstract class DeviceTest : IDisposable
{
    private readonly string _data = Directory.CreateTempSubdirectory("logoquiz").FullName;

    protected Device Device { get; private set; }

    protected string Start(bool tablet = false)
    {
        Device = new Device(typeof(Activity1).Assembly, _data, tablet);
        return Device.Screen();
    }

    protected string Restart()
    {
        Device.Close();
        return Start();
    }

    // Runs the commands and returns the last screen.
    protected string Do(params string[] commands) => commands.Select(Device.Run).ToList().Last();

    protected static string Answer(int level, int logo) =>
        ((string)new[] { "Data.xml", "Data2.xml" }.SelectMany(f => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Assets", "en", f)).Elements("Level"))
            .ElementAt(level).Elements("Logo").ElementAt(logo).Attribute("Titles")).Split('|')[0];

    // From the level screen: opens the logo, answers it and goes back to the level.
    protected string Solve(int level, int logo) =>
        Do($"tap logo{logo + 1}", $"type editText_Answer {Answer(level, logo)}", "key editText_Answer enter", "ok");

    protected static string Line(string screen, string id) =>
        screen.Split('\n').FirstOrDefault(l => l.StartsWith("  " + id + " ")) ?? "";

    public void Dispose()
    {
        Device?.Close();
        Directory.Delete(_data, true);
    }
}
