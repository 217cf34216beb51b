/*
 * Writes each message as one line to standard output.
 */
using System;

namespace Engine
{
    public static class Logger
    {
        public static void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
