// The host: does the engine's part for the game's scripts (see README).
using System;

static class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine("host: engine stand-in not set going yet");
    }
}
