// Builds the match scene from the first line of FILE (mode offline|online|client|none), then plays its other lines,
// one frame each, printing a status line after each.
using System;
using System.IO;
using System.Linq;

string[] lines = File.ReadAllLines(args[0]).Where(l => l.Trim() != "" && !l.StartsWith("#")).ToArray();
Console.WriteLine("> " + lines[0]);
Scene scene = new Scene(lines[0].Split(' ')[1]);
Console.WriteLine(scene.Status());
foreach (string line in lines.Skip(1))
{
    Console.WriteLine("> " + line);
    scene.Run(line);
    Console.WriteLine(scene.Status());
}
