/*
 * Console demo that calls BaseCode's string, time, assembly, Windows-version and computer helpers
 * once each with fixed arguments. It prints each result after a label and reads no input.
 */
using System;
using BaseCode;

namespace Example
{
    /// <summary>
    /// Calls a few of BaseCode's helpers and prints what they give.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("String_Add(\"7\", 3, \"0\"): " + StringEx.String_Add("7", 3, "0"));
            Console.WriteLine("Sub_String(\"12345\", 3):  " + StringEx.Sub_String("12345", 3));
            Console.WriteLine("CharToAscii(\"A\"):        " + StringEx.CharToAscii("A"));
            Console.WriteLine("FormatTime(3725400):     " + FormatTimeEx.FormatTime(3725400));
            Console.WriteLine("FormTime(\"01:02:05\"):    " + FormatTimeEx.FormTime("01:02:05"));
            Console.WriteLine("Program and version:     " + AssemblyEx.AssemblyTitle + " " + AssemblyEx.Get_AssemblyVersion(true));
            string osVersion;
            string windows = WindowsVersion.GetWindowsVersion(out osVersion);
            // GetWindowsVersion returns one name and gives another through osVersion; when it
            // returns an empty string, osVersion is printed instead.
            Console.WriteLine("Operating system:        " + (windows == "" ? osVersion : windows));
            Console.WriteLine("Host name:               " + Computer.Instance().HostName);
            // Puts every host address on one line, separated by a comma and a space.
            Console.WriteLine("Host IP addresses:       " + string.Join(", ", Computer.Instance().GetHostIP().ToArray()));
        }
    }
}
