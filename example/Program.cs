// The start: plays "Game Play" from commands on standard input, one a line, and prints the status line
// after each. An optional argument names the PlayerPrefs file.
if (args.Length > 0) UnityEngine.PlayerPrefs.file = args[0];
Host.Start();
string line;
while ((line = System.Console.ReadLine()) != null)
	System.Console.WriteLine(Host.Do(line.Trim()));
