using System;
using UnityEngine;

// The start: builds the scene, runs its first frame, then runs typed commands one a line.
public static class Program
{
    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--check-uri");
        string checkUri = at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
        Scene scene = new Scene(Array.IndexOf(args, "--pro") >= 0, Array.IndexOf(args, "--require-internet") >= 0, checkUri);
        Console.WriteLine(scene.State());
        string line;
        while (!Application.QuitCalled && (line = Console.ReadLine()) != null)
            Console.WriteLine(scene.Command(line));
        if (Application.QuitCalled)
            Console.WriteLine("Application.Quit: the program ends");
    }
}
