// The host's part: builds the scene, then plays the commands read from standard input, one a line.
using System;
using System.Text;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = Encoding.UTF8;
			Console.InputEncoding = Encoding.UTF8;
			var game = new GameConsole();
			// The scene settles as it loads: the first section's targets rise into place.
			game.Wait(0.5f);
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0)
					continue;
				Console.WriteLine("> " + line.Trim());
				string output = game.Execute(line);
				if (output.Length > 0)
					Console.WriteLine(output);
			}
			if (Host.QuitRequested)
			{
				// what was on screen as the game quit
				Console.WriteLine("(the game quit)");
				Console.WriteLine(game.Screen());
			}
			return 0;
		}
	}
}
