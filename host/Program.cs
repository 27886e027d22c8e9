// The host: does the engine's part as a console program. It builds the two scenes in code, loads
// scene 0, then reads commands from standard input until it ends:
//   tap                  a touch (the mouse button is down for one frame)
//   wait SECONDS         that much game time passes, frame by frame
//   click OBJECT METHOD  the button on the visible object OBJECT calls METHOD
// Options: --seed N (repeatable runs), --data DIR (PlayerPrefs and downloads, default .data),
// --server DIR (the config-server replacement, default stubs/ConfigServer; "" for none).
using System;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int? seed = null;
            string data = ".data", server = "stubs/ConfigServer";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--server") server = args[i + 1];
            }
            var game = new Game();
            Console.Write(game.Start(seed, data, server == "" ? null : server));
            string line;
            while ((line = Console.ReadLine()) != null)
                Console.Write("> " + line + "\n" + game.Command(line));
        }
    }
}
