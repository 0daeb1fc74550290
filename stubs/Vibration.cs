// Plain stand-in for the phone's vibration: prints the request.
public static class Vibration
{
    public static void Vibrate(long milliseconds) => System.Console.WriteLine("vibrate " + milliseconds + " ms");
}
