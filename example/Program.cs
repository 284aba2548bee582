using System;

/// <summary>
/// The start: registers the scenes, loads Menu and plays the lines read from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Phone.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(Phone.Do(line));
			if (line.Trim() == "quit")
				break;
		}
	}
}
