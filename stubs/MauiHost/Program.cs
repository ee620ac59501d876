// The phone platform stand-in's console: shows the app as text and reads commands from stdin.
// dotnet run --project stubs/MauiHost [-- --api URL] [--preferences FILE]
using MauiHost;

string? Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

var preferences = Option("--preferences")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PrivezoMauiHost", "preferences.json");
using var host = PhoneHost.Start(preferences, Option("--api"));
Console.Write(host.Screen());
while (Console.ReadLine() is { } line)
{
    if (line.Trim().Length == 0)
        continue;
    try
    {
        if (!host.Execute(line.Trim()))
            break;
    }
    catch (Exception ex)
    {
        Console.WriteLine("[host] " + ex.Message);
    }
    Console.Write(host.Screen());
}
