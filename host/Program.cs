using System;

namespace Host
{
    /// <summary>
    /// The start: `dotnet run --project host [Scene]` builds the first scene (LoginScene unless named) and
    /// reads typed commands from standard input until `quit` or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Player player = new Player(Console.Out);
            player.Start(args.Length > 0 ? args[0] : "LoginScene");
            string line;
            while (!player.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                player.Execute(line);
            }
            return 0;
        }
    }
}
