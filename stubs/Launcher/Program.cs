// Stand-in for the Silverlight plug-in's start: it creates App and raises Startup, then reads
// commands from standard input, one a line (see README.md), and at the end of the input, Exit.
using System;
using StandIn;

Plugin.Start(new JewelThief.App());
string line;
while ((line = Console.ReadLine()) != null)
    Console.Write(Plugin.Run(line, realTime: true));
Plugin.Exit();
