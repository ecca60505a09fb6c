// The device program: starts the phone with the app (options on the command line), prints the
// screen, then reads commands from standard input, one a line, and prints what the phone shows
// after each, until quit, the end of the input, or the app closing.
using System;
using System.IO;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            DeviceOptions options;
            try
            {
                options = DeviceOptions.Parse(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine("device: " + e.Message);
                Console.Error.WriteLine("options: --data DIR --pictures DIR --idiom phone|tablet --size WxH --density D --link URI --camera denied --notifications off --environment NAME --server-port N --log FILE --app ASSEMBLY --activity TYPE");
                return 2;
            }
            TextWriter screen = Console.Out;
            TextReader input = Console.In;
            bool echo = Console.IsInputRedirected;
            using (var device = new DeviceCore())
            {
                try
                {
                    screen.WriteLine(device.Start(options));
                }
                catch (Exception e) when (e is InvalidOperationException || e is System.IO.FileNotFoundException || e is System.IO.IOException)
                {
                    Console.Error.WriteLine("device: the app could not be started: " + e.Message);
                    return 1;
                }
                screen.Flush();
                string line;
                while (!device.AppClosed && (line = input.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    if (echo)
                    {
                        screen.WriteLine("$ " + line.Trim());
                    }
                    string output = device.Send(line);
                    screen.WriteLine(output);
                    screen.WriteLine();
                    screen.Flush();
                    if (!device.IsRunning)
                    {
                        break;
                    }
                }
            }
            return 0;
        }
    }
}
