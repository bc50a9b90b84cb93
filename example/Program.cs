// Starts the table and reads the typed commands from standard input, one a line; shows the screen after each.
using System;

Console.WriteLine(Host.Start());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() != "") Console.WriteLine(Host.Run(line));
}
