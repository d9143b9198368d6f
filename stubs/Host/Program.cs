// The stand-in host's console: prints the current page and reads the reader's input from
// standard input (a number taps, a number and text types into that entry, < and > swipe,
// back, quit; an alert is answered with y or n). Its data folder is FENSALIO_DATA.
using FensaLio.Host;

var dataFolder = Environment.GetEnvironmentVariable("FENSALIO_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FensaLio");
var host = AppHost.Start(dataFolder);
host.Progress = text => Console.WriteLine("  ... " + text);
while (true)
{
    Console.WriteLine(host.Screen());
    Console.Write("> ");
    var line = Console.ReadLine()?.Trim();
    if (line == null || line == "quit")
    {
        break;
    }
    Console.WriteLine();
    var parts = line.Split(' ', 2);
    if (host.Alert != null)
    {
        host.Answer(line.StartsWith('y'));
    }
    else if (line == "back")
    {
        host.Back();
    }
    else if (line == "<" || line == ">")
    {
        host.Swipe(line == ">" ? SwipeDirection.Left : SwipeDirection.Right);
    }
    else if (int.TryParse(parts[0], out var number))
    {
        host.Tap(number, parts.Length > 1 ? parts[1] : null);
    }
}
