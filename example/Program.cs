// The start: builds the scene on the beat file given as the first argument, then runs the host commands
// read from standard input, one a line (see Host.Run and the README).
Host.Start(args[0]);
string line;
while ((line = System.Console.ReadLine()) != null)
{
    Host.Run(line);
}
