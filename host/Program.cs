using System;

namespace Host
{
    /// <summary>
    /// Starts the game at its main menu and runs the console's commands from standard input, one a
    /// line, until quit or the end of the input. GAME_SEED fixes the random numbers.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            var console = new GameConsole(string.IsNullOrEmpty(seed) ? (int?)null : int.Parse(seed));
            string line;
            while (!console.Quit && (line = Console.ReadLine()) != null)
            {
                string output = console.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
