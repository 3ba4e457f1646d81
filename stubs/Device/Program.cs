// Stands in for the phone's touch screen: reads the device's commands from the console and prints the screen after each.
using System;
using System.Reflection;

namespace Device
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone();
            Console.WriteLine(phone.Screen);
            Console.WriteLine("commands: tap ID | type ID TEXT | item ID N | back | menu ID | open URI | scan TEXT | location LAT LNG | push TOKEN | start | quit");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0) continue;
                try { Console.WriteLine(phone.Do(line)); }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }
    }
}
