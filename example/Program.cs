// The host's start: builds the scenes as Unity would load them, starts at the main menu, then runs one
// typed command a line and prints the screen after each, until quit or the end of the input.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Game.Boot();
            Console.WriteLine(Game.Screen().TrimEnd());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(Game.Run(line).TrimEnd());
            }
        }
    }
}
